/*
 * Events for the TipoImplemento–Atividade settings: creation, an unknown pair, changed limits, a
 * changed recommendation, and removal. The Velocidade values are double? and the Rpm values are
 * float? throughout.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.Eventos
{
    /// <summary>
    /// This record takes Atividade before TipoImplemento, unlike the other records here; both are
    /// int, so a swapped positional call still compiles.
    /// </summary>
    public sealed record TipoImplementoAtividadeCadastrado(int Atividade, int TipoImplemento, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : EventMessage;

    public sealed record TipoImplementoAtividadeNaoEncontrado(int TipoImplemento, int Atividade) : EventMessage;

    public sealed record CaracteristicasTipoImplementoAtividadeAlteradas(int TipoImplemento, int Atividade, float? RpmMinimoTranslado,
        float? RpmMaximoTranslado, double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho,
        float? RpmMaximoTrabalho, double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : EventMessage;

    public sealed record RecomendacaoTipoImplementoAlterada(int TipoImplemento, int Atividade, string RecomendacaoTipoImplemento) : EventMessage;

    /// <summary>
    /// The removal record repeats the limits. RecomendacaoTipoImplementoAlterada is the only record
    /// here that carries the recommendation text.
    /// </summary>
    public sealed record TipoImplementoAtividadeDescadastrado(int TipoImplemento, int Atividade, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : EventMessage;
}
