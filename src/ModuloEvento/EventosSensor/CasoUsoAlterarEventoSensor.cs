/*
 * Handles a combined sensor-event edit by sending three narrower commands over the bus (rename,
 * default value and unit of measure) and merging the events each handler returns into one list.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using System.Collections.Generic;
using Solribex.Domain.Application.Messaging;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor
{
    internal sealed class CasoUsoAlterarEventoSensor
        : CommandHandler<AlterarEventoSensor>
    {
        private readonly Bus bus;

        public CasoUsoAlterarEventoSensor(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarEventoSensor request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            // Each send is awaited before the next, in this fixed order. No result is checked, so
            // a not-found event from the first send does not stop the other two.
            eventos.AddRange(await bus.Send(new AlterarNomeEventoSensor(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarValorPadraoEventoSensor(request.Identidade, request.ValorPadrao), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarUnidadeMedidaEventoSensor(request.Identidade, request.NovoUnidadeMedida), cancellationToken).NoSync());
            return eventos;
        }
    }
}
