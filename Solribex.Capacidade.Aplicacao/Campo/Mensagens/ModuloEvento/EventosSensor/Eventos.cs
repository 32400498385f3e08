/*
 * Event records for sensor events, each derived from EventMessage: registration, changes of name,
 * unit and default value, removal, and outcomes for an existing identity or name or a missing
 * entry.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos
{
    /// <summary>
    /// Carries identity, type and name only, not the unit or default value given at registration.
    /// </summary>
    public sealed record EventoSensorCadastrado(int Identidade, int IdentidadeTipo, string Nome) : EventMessage;

    public sealed record IdentidadeEventoSensorJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEventoSensorJaExiste(string Nome) : EventMessage;

    public sealed record EventoSensorNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeEventoSensorAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeMedidaEventoSensorAlterada(int Identidade, UnidadeMedida NovoUnidadeMedida) : EventMessage;

    public sealed record ValorPadraoEventoSensorAlterado(int Identidade, float? NovoValorPadrao) : EventMessage;

    public sealed record EventoSensorDescadastrado(int Identidade) : EventMessage;
}
