/*
 * Changes the start and end hours of a stored shift (turno): it loads the aggregate, applies the
 * new hours, and saves only when the aggregate reports a real change. The outcome goes back to the
 * caller as event messages: not found, nothing, or the altered hours. Saving goes through a unit
 * of work made per call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoAlterarHorarioTurno : CommandHandler<AlterarHorarioTurno>
    {
        private readonly RepositorioTurno repositorioTurno;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarHorarioTurno(RepositorioTurno repositorioTurno, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTurno = repositorioTurno;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarHorarioTurno request, CancellationToken cancellationToken)
        {
            var turno = await repositorioTurno.Restaurar(
                new IdentidadeTurno(request.Identidade), cancellationToken).NoSync();
            // A missing shift becomes a TurnoNaoEncontrado event returned to the caller, not an
            // exception, and nothing is saved.
            if (turno == null)
                return Resultado.Evento(new TurnoNaoEncontrado(request.Identidade));

            // Each whole-hour value becomes a time of day counted from midnight; for example,
            // HoraInicio 8 gives 8 hours after midnight.
            var inicio = TimeOfDay.FromTimeElapsedFromMidnight(new Hour(request.HoraInicio));
            var fim = TimeOfDay.FromTimeElapsedFromMidnight(new Hour(request.HoraFim));

            var eventos = turno.AlterarHorario(inicio, fim);
            // The aggregate's own events are used only for this check; when it reports
            // NenhumaAlteracaoFoiRealizada, the save is skipped and no event is returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin must come before Salvar uses the context; if Salvar throws, Commit is
                // never reached and the using block disposes the unit of work.
                await unitOfWork.Begin().NoSync();
                await repositorioTurno.Salvar(turno, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event echoes the request's raw hours rather than the converted TimeOfDay values.
            return Resultado.Evento(new HorarioTurnoAlterado(request.Identidade, request.HoraInicio, request.HoraFim));
        }
    }
}
