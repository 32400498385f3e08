/*
 * Sets or removes the default value of a stored sensor event. It restores the aggregate, turns the
 * request's optional number into a domain value or null, and lets the aggregate apply it. It saves
 * through a unit of work only when the aggregate reports a change, and returns each outcome as
 * events.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using EventoSensor = Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor.EventoSensor;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor
{
    internal sealed class CasoUsoAlterarValorPadraoEventoSensor : CommandHandler<AlterarValorPadraoEventoSensor>
    {
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarValorPadraoEventoSensor(RepositorioEventoSensor repositorioEventoSensor,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarValorPadraoEventoSensor request,
            CancellationToken cancellationToken)
        {
            EventoSensor eventoSensor = await repositorioEventoSensor.Restaurar(new IdentidadeEventoSensor(request.Identidade), cancellationToken).NoSync();

            if (eventoSensor == null)
                return Resultado.Evento(new EventoSensorNaoEncontrado(request.Identidade));

            // This stays null when the request has no value, and the null is passed straight to
            // AlterarValorPadrao. For example, a request with 2.5 passes a ValorPadrao built from
            // 2.5, while a request with no value passes null.
            ValorPadrao valorPadrao = null;

            if (request.NovoValorPadrao.HasValue)
                valorPadrao = new ValorPadrao(request.NovoValorPadrao.Value);

            DomainEventCollection eventos = eventoSensor.AlterarValorPadrao(valorPadrao);

            // When the aggregate reports no change, nothing is written and the result is empty.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoSensor.Salvar(eventoSensor, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event echoes the nullable value from the request, so a request without a value
            // is reported with a null value.
            return Resultado.Evento(new ValorPadraoEventoSensorAlterado(request.Identidade, request.NovoValorPadrao));
        }
    }
}
