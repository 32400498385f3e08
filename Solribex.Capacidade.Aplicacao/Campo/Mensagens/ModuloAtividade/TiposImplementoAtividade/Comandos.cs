/*
 * Commands for the settings of a TipoImplemento within an Atividade, keyed by that pair of ints.
 * Creation takes minimum and maximum Rpm and Velocidade values for Translado and Trabalho, plus a
 * recommendation text. Later commands change the limits, or only the text, separately.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade
{
    public sealed record CadastrarTipoImplementoAtividade(int TipoImplemento, int Atividade, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        float? VelocidadeMinimaTranslado, float? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        float? VelocidadeMinimaTrabalho, float? VelocidadeMaximaTrabalho, string RecomendacaoTipoImplemento) : Command;

    /// <summary>
    /// The Velocidade fields are double? here but float? at creation, while the Rpm fields stay
    /// float?. This command carries no recommendation text.
    /// </summary>
    public sealed record AlterarCaracteristicasTipoImplementoAtividade(int TipoImplemento, int Atividade, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : Command;

    public sealed record AlterarRecomendacaoTipoImplemento(int TipoImplemento, int Atividade, string RecomendacaoTipoImplemento) : Command;

    public sealed record DescadastrarTipoImplementoAtividade(int TipoImplemento, int Atividade) : Command;
}
