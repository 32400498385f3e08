/*
 * Models a product type as a named aggregate placed under one product category, set at
 * construction and never changed, with a repository offering only named-repository operations.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoTipoProduto
{
    public sealed class TipoProduto(IdentidadeTipoProduto identidade, IdentidadeCategoriaProduto categoriaProduto, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeTipoProduto>(identidade, nome)
    {
        public IdentidadeCategoriaProduto CategoriaProduto { get; } = categoriaProduto;
    }

    public interface RepositorioTipoProduto : RepositorioNomeado<TipoProduto, IdentidadeTipoProduto>;
}
