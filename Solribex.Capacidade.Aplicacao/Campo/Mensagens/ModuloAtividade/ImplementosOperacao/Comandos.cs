/*
 * Commands for the settings of an Implemento within an Operacao, keyed by that pair of ints.
 * Creation takes minimum and maximum Rpm and Velocidade values for both Translado and Trabalho,
 * plus a recommendation text. The limits and the text are updated separately.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao
{
    public sealed record CadastrarImplementoOperacao(int Implemento, int Operacao, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        float? VelocidadeMinimaTranslado, float? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        float? VelocidadeMinimaTrabalho, float? VelocidadeMaximaTrabalho, string RecomendacaoImplemento) : Command;

    /// <summary>
    /// The Velocidade fields are double? here and float? at creation, while the Rpm fields stay
    /// float?. This command carries no recommendation text.
    /// </summary>
    public sealed record AlterarCaracteristicasImplementoOperacao(int Implemento, int Operacao, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : Command;

    public sealed record AlterarRecomendacaoImplemento(int Implemento, int Operacao, string RecomendacaoImplemento) : Command;

    public sealed record DescadastrarImplementoOperacao(int Implemento, int Operacao) : Command;
}
