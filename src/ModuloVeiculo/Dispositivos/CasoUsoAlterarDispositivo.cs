/*
 * Handles a combined device change by sending three narrower commands over the bus and gathering
 * every event they return into one list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    internal sealed class CasoUsoAlterarDispositivo : CommandHandler<AlterarDispositivo>
    {
        private readonly Bus bus;

        public CasoUsoAlterarDispositivo(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarDispositivo request, CancellationToken cancellationToken)
        {
            List<EventMessage> eventos = new List<EventMessage>();

            // The three sends are awaited one after another, so the events appear in rename,
            // company, work-front order. A sub-command that reports a failure as an event does not
            // stop the ones after it, but an exception ends the sequence.
            eventos.AddRange(await bus.Send(new AlterarNomeDispositivo(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new ReassociarEmpresaDispositivo(request.Identidade, request.NovaEmpresa), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarFrenteTrabalhoDispositivo(request.Identidade, request.NovaFrenteTrabalho), cancellationToken).NoSync());

            return eventos;
        }
    }
}
