/*
 * The aggregate for how a type of implement works in an activity. The base class holds the rpm and
 * speed ranges for transit and for work, and each bound may be null. This class adds only a
 * recommendation text.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade
{
    /// <summary>How a type of implement works in an activity, and what is recommended for it.</summary>
    public sealed class TipoImplementoAtividade(IdentidadeTipoImplementoAtividade identidade, float? rpmMinimoTranslado, float? rpmMaximoTranslado,
        KilometrePerHour? velocidadeMinimaTranslado, KilometrePerHour? velocidadeMaximaTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho,
        KilometrePerHour? velocidadeMinimaTrabalho, KilometrePerHour? velocidadeMaximaTrabalho, string recomendacaoTipoImplemento)
        : AgregadoCaracteristicasImplemento<IdentidadeTipoImplementoAtividade>(identidade, rpmMinimoTranslado, rpmMaximoTranslado, velocidadeMinimaTranslado,
            velocidadeMaximaTranslado, rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho)
    {
        public string RecomendacaoTipoImplemento { get; private set; } = recomendacaoTipoImplemento;

        /// <summary>
        /// Setting goes through Alteracao.Aplicar with the current value, the new one and a setter,
        /// as the other aggregates' changes do, so the caller gets the change's
        /// DomainEventCollection rather than a bare assignment.
        /// </summary>
        public DomainEventCollection DefinirRecomendacaoTipoImplemento(string recomendacao) =>
            Alteracao.Aplicar(RecomendacaoTipoImplemento, recomendacao, valor => RecomendacaoTipoImplemento = valor);
    }

    public interface RepositorioTipoImplementoAtividade : Repositorio<TipoImplementoAtividade, IdentidadeTipoImplementoAtividade>;
}
