/*
 * Events that answer the shift commands: registration, refusals for a duplicate identity,
 * duplicate name or missing shift, and then rename, new hours, reassignment to another company and
 * removal.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos
{
    /// <summary>
    /// Hours are double here, while the hour-change event uses float.
    /// </summary>
    public sealed record TurnoCadastrado(int Identidade, string Nome, int Empresa, double HoraInicio, double HoraFim) : EventMessage;

    public sealed record IdentidadeTurnoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTurnoJaExiste(string Nome) : EventMessage;

    public sealed record TurnoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTurnoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record HorarioTurnoAlterado(int Identidade, float HoraInicio, float HoraFim) : EventMessage;

    public sealed record EmpresaTurnoReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    /// <summary>
    /// Carries only the identity of the removed shift.
    /// </summary>
    public sealed record TurnoDescadastrado(int Identidade) : EventMessage;
}
