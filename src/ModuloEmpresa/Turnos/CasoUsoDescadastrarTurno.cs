/*
 * Unregisters a shift. It loads the Turno by the request's identity and reports TurnoNaoEncontrado
 * if none comes back. Otherwise it removes the shift within one unit of work and reports
 * TurnoDescadastrado.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Aplicacao;
using Eventos = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoDescadastrarTurno : CommandHandler<DescadastrarTurno>
    {
        private readonly RepositorioTurno repositorioTurno;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTurno(RepositorioTurno repositorioTurno,
                                        UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTurno = repositorioTurno;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTurno request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTurno(request.Identidade);

            // The aggregate is loaded first because Remover takes the Turno object, not just its
            // identity.
            var turno = await repositorioTurno.Restaurar(identidade, cancellationToken).NoSync();
            if (turno == null) return Resultado.Evento(new Eventos.TurnoNaoEncontrado(request.Identidade));

            // Begin must come before Remover, which uses the unit of work's Context. If Remover
            // throws, Commit is skipped and no event is returned.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTurno.Remover(turno, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event repeats the identity exactly as the request gave it.
            return Resultado.Evento(new Eventos.TurnoDescadastrado(request.Identidade));
        }
    }
}
