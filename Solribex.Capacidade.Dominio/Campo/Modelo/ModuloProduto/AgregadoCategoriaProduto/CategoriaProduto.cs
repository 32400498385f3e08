/*
 * Models a product category as a named aggregate with only identity and name, stored through the
 * named repository with no extra operations.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto
{
    public sealed class CategoriaProduto(IdentidadeCategoriaProduto identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeCategoriaProduto>(identidade, nome);

    public interface RepositorioCategoriaProduto : RepositorioNomeado<CategoriaProduto, IdentidadeCategoriaProduto>;
}
