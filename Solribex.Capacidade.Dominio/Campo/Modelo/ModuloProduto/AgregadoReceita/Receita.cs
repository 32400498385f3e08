/*
 * Models a recipe as a named aggregate holding products with their concentrations. The array sits
 * inside a private ItensReceita wrapper so that AlterarItems hands Alteracao.Aplicar two values
 * that compare by content rather than by array reference.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita
{
    public sealed record ItemReceita(IdentidadeProduto Produto, Porcentagem Concentracao);

    public sealed class Receita(IdentidadeReceita identidade, NomeEntidade nome, ItemReceita[] items) : AgregadoNomeado<IdentidadeReceita>(identidade, nome)
    {
        private ItensReceita itens = new(items);

        public IReadOnlyList<ItemReceita> Items => itens.Valor;

        public DomainEventCollection AlterarItems(ItemReceita[] novosItems) => Alteracao.Aplicar(itens, new ItensReceita(novosItems), valor => itens = valor);

        /// <summary>The items, equal to others that hold the same items in the same order.</summary>
        private sealed record ItensReceita(ItemReceita[] Valor)
        {
            /// <summary>
            /// A null other gives false; ItemReceita elements compare as records, by product and
            /// concentration.
            /// </summary>
            public bool Equals(ItensReceita outros) => outros != null && Valor.SequenceEqual(outros.Valor);

            /// <summary>
            /// Length alone is a consistent hash, since equal sequences always have equal lengths.
            /// Example: items [A, B] and [B, A] both hash to 2, yet are not equal because
            /// SequenceEqual checks order.
            /// </summary>
            public override int GetHashCode() => Valor.Length;
        }
    }

    public interface RepositorioLeituraReceita
    {
        Task<bool> Existe(IdentidadeReceita identidade, CancellationToken cancellationToken);
    }

    public interface RepositorioReceita : Repositorio<Receita, IdentidadeReceita>, RepositorioLeituraReceita
    {
        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeReceita> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
