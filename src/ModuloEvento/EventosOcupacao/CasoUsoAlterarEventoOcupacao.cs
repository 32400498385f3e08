/*
 * Changes an occupancy event's name and unit of measure by sending two separate commands through
 * the bus, one after the other, and returning all the events both of them produced.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao
{
    internal sealed class CasoUsoAlterarEventoOcupacao : CommandHandler<AlterarEventoOcupacao>
    {
        private readonly Bus bus;

        public CasoUsoAlterarEventoOcupacao(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarEventoOcupacao request, CancellationToken cancellationToken)
        {
            List<EventMessage> eventos = new List<EventMessage>();
            eventos.AddRange(await bus.Send(new AlterarNomeEventoOcupacao(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            // This command is sent whatever the rename returned, so a missing event or a name
            // conflict from the first command still lets this one run; its events are appended
            // after the rename's.
            eventos.AddRange(await bus.Send(new AlterarUnidadeMedidaEventoOcupacao(request.Identidade, request.NovoUnidadeMedida), cancellationToken).NoSync());
            return eventos;
        }
    }
}
