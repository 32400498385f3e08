/*
 * Removes a stored sensor event. It restores the aggregate by identity and returns a not-found
 * event if there is none. Otherwise it removes the aggregate inside a unit of work that is begun,
 * used and committed, then returns the removed event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using EventoSensor = Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor.EventoSensor;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor
{
    internal sealed class CasoUsoDescadastrarEventoSensor : CommandHandler<DescadastrarEventoSensor>
    {
        private readonly Bus bus;
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarEventoSensor(Bus bus,
            RepositorioEventoSensor repositorioEventoSensor,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEventoSensor request, CancellationToken cancellationToken)
        {
            IdentidadeEventoSensor identidade = new IdentidadeEventoSensor(request.Identidade);
            // The aggregate is restored first because Remover takes the aggregate itself rather
            // than its identity, and a missing aggregate ends the call without opening a unit of
            // work.
            EventoSensor eventoSensor = await repositorioEventoSensor.Restaurar(identidade, cancellationToken).NoSync();

            if (eventoSensor == null)
                return Resultado.Evento(new EventoSensorNaoEncontrado(request.Identidade));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoSensor.Remover(eventoSensor, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The returned event carries only the identity from the request; it includes no other
            // data from the removed aggregate.
            return Resultado.Evento(new EventoSensorDescadastrado(request.Identidade));
        }
    }
}
