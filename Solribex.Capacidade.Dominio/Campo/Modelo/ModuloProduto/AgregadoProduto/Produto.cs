/*
 * Models a product as a named aggregate of one fixed product type, with a unit of measure that
 * AlterarUnidade replaces through Alteracao.Aplicar.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto
{
    /// <summary>
    /// The unit is free text in a record, so two units are equal only when their strings match
    /// exactly, case included.
    /// </summary>
    public sealed record UnidadeProduto(string Valor);

    public sealed record QuantidadeProduto(float Valor);

    public sealed class Produto(IdentidadeProduto identidade, IdentidadeTipoProduto tipoProduto, NomeEntidade nome, UnidadeProduto unidade)
        : AgregadoNomeado<IdentidadeProduto>(identidade, nome)
    {
        public IdentidadeTipoProduto TipoProduto { get; } = tipoProduto;

        public UnidadeProduto Unidade { get; private set; } = unidade;

        public DomainEventCollection AlterarUnidade(UnidadeProduto novaUnidade) => Alteracao.Aplicar(Unidade, novaUnidade, valor => Unidade = valor);
    }

    public interface RepositorioProduto : RepositorioNomeado<Produto, IdentidadeProduto>;
}
