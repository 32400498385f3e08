/*
 * Extends the shared implement-characteristics aggregate with one free-text recommendation. The
 * four rpm limits and four speed limits, for transfer and for work, go to the base constructor
 * unchanged and in the same order.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao
{
    /// <summary>How an implement works in an operation, and what is recommended for it.</summary>
    public sealed class ImplementoOperacao(IdentidadeImplementoOperacao identidade, float? rpmMinimoTranslado, float? rpmMaximoTranslado,
        KilometrePerHour? velocidadeMinimaTranslado, KilometrePerHour? velocidadeMaximaTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho,
        KilometrePerHour? velocidadeMinimaTrabalho, KilometrePerHour? velocidadeMaximaTrabalho, string recomendacaoImplemento)
        : AgregadoCaracteristicasImplemento<IdentidadeImplementoOperacao>(identidade, rpmMinimoTranslado, rpmMaximoTranslado, velocidadeMinimaTranslado,
            velocidadeMaximaTranslado, rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho)
    {
        /// <summary>
        /// This is the only state the class adds. It changes only through
        /// DefinirRecomendacaoImplemento, which passes the current text, the new text and a setter
        /// to Alteracao.Aplicar.
        /// </summary>
        public string RecomendacaoImplemento { get; private set; } = recomendacaoImplemento;

        public DomainEventCollection DefinirRecomendacaoImplemento(string recomendacao) =>
            Alteracao.Aplicar(RecomendacaoImplemento, recomendacao, valor => RecomendacaoImplemento = valor);
    }

    /// <summary>
    /// Builds on Repositorio rather than RepositorioNomeado; the aggregate's constructor takes no
    /// name.
    /// </summary>
    public interface RepositorioImplementoOperacao : Repositorio<ImplementoOperacao, IdentidadeImplementoOperacao>;
}
