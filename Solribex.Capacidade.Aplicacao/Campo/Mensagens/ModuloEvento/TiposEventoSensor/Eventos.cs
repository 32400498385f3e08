/*
 * Event records for sensor event types, each an EventMessage: registration, rename, removal, and
 * outcomes for an existing identity or name, a missing entry, or a removal refused while
 * subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Eventos
{
    public sealed record TipoEventoSensorCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeTipoEventoSensorJaExiste(int Identidade) : EventMessage;

    /// <summary>
    /// Carries the Nome rather than an Identidade.
    /// </summary>
    public sealed record NomeTipoEventoSensorJaExiste(string Nome) : EventMessage;

    public sealed record TipoEventoSensorNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoSensorAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoEventoSensorComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoEventoSensorDescadastrado(int Identidade) : EventMessage;
}
