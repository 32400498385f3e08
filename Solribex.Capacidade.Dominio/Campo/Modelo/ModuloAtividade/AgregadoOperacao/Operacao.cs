/*
 * Models a named operation that belongs to one activity, with an optional risk-prevention
 * recommendation built by PrevencaoDeRisco.Construir. Construir gives null when both texts are
 * null or empty. A single filled text still yields a record, so ("", "wear gloves") gives one
 * whose risk is empty.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao
{
    /// <summary>An operation's recommendation: the risk it carries and how to prevent it.</summary>
    public sealed record PrevencaoDeRisco(string DescricaoRisco, string InstrucoesPrevencao)
    {
        /// <summary>The recommendation, or null where neither the risk nor the prevention is given.</summary>
        public static PrevencaoDeRisco Construir(string descricaoRisco, string instrucoesPrevencao) =>
            string.IsNullOrEmpty(descricaoRisco) && string.IsNullOrEmpty(instrucoesPrevencao) ? null : new(descricaoRisco, instrucoesPrevencao);
    }

    public sealed class Operacao(IdentidadeOperacao identidade, IdentidadeAtividade atividade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeOperacao>(identidade, nome)
    {
        public IdentidadeAtividade Atividade { get; } = atividade;

        /// <summary>
        /// Has no initializer, so it stays null until DefinirRecomendacao runs. Passing null there,
        /// as Construir returns for two empty texts, makes the same Aplicar call as
        /// RemoverRecomendacao.
        /// </summary>
        public PrevencaoDeRisco Recomendacao { get; private set; }

        public DomainEventCollection DefinirRecomendacao(PrevencaoDeRisco recomendacao) =>
            Alteracao.Aplicar(Recomendacao, recomendacao, valor => Recomendacao = valor);

        public DomainEventCollection RemoverRecomendacao() => Alteracao.Aplicar(Recomendacao, null, valor => Recomendacao = valor);
    }

    public interface RepositorioOperacao : RepositorioNomeado<Operacao, IdentidadeOperacao>;
}
