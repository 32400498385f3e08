/*
 * Events for the Implemento–Operacao settings: creation, an unknown pair, changed limits, a
 * changed recommendation, and removal. The records take their Velocidade values as double? and
 * their Rpm values as float?.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos
{
    /// <summary>
    /// This record takes Operacao before Implemento, unlike the other records here, and it carries
    /// no recommendation text.
    /// </summary>
    public sealed record ImplementoOperacaoCadastrado(int Operacao, int Implemento, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : EventMessage;

    public sealed record ImplementoOperacaoNaoEncontrado(int Implemento, int Operacao) : EventMessage;

    public sealed record CaracteristicasImplementoOperacaoAlteradas(int Implemento, int Operacao, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho) : EventMessage;

    public sealed record RecomendacaoImplementoAlterada(int Implemento, int Operacao, string RecomendacaoImplemento) : EventMessage;

    /// <summary>
    /// This is the only record here that carries both the full set of limits and
    /// RecomendacaoImplemento.
    /// </summary>
    public sealed record ImplementoOperacaoDescadastrado(int Implemento, int Operacao, float? RpmMinimoTranslado, float? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, float? RpmMinimoTrabalho, float? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho, string RecomendacaoImplemento) : EventMessage;
}
