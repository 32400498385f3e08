/*
 * Event records for alarm event types: registration, rename, removal, and outcomes for an existing
 * identity or name, a missing entry, or a removal refused while subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Eventos
{
    public sealed record TipoEventoAlarmeCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeTipoEventoAlarmeJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoAlarmeJaExiste(string Nome) : EventMessage;

    public sealed record TipoEventoAlarmeNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoAlarmeAlterado(int Identidade, string NovoNome) : EventMessage;

    /// <summary>
    /// Carries only the Identidade, with no count of subordinates.
    /// </summary>
    public sealed record NaoPermitidoDescadastrarTipoEventoAlarmeComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoEventoAlarmeDescadastrado(int Identidade) : EventMessage;
}
