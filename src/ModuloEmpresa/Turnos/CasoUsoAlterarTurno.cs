/*
 * Handles a full shift update by sending three narrower commands through the bus in a fixed order:
 * name, hours, then owning company. Each command's events are collected and returned together.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoAlterarTurno : CommandHandler<AlterarTurno>
    {
        private readonly Bus bus;

        public CasoUsoAlterarTurno(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarTurno request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            // Each Send is awaited before the next one starts, and every handler saves on its own.
            // A NomeTurnoJaExiste or TurnoNaoEncontrado result here does not stop the hours and
            // company steps.
            eventos.AddRange(
                await bus.Send(new AlterarNomeTurno(request.Identidade, request.NovoNome), cancellationToken).NoSync());

            eventos.AddRange(
                await bus.Send(new AlterarHorarioTurno(request.Identidade, request.HoraInicio, request.HoraFim),
                    cancellationToken).NoSync());

            eventos.AddRange(
                await bus.Send(new ReassociarEmpresaTurno(request.Identidade, request.NovaEmpresa), cancellationToken).NoSync());

            // The list keeps the order of the three steps and may be empty when none of them
            // reports an event.
            return eventos;
        }
    }
}
