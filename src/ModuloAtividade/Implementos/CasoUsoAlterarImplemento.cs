/*
 * Handles a combined edit of an implement by sending four narrower commands through the bus in a
 * fixed order (name, width, maneuver time, company reassociation) and concatenating the events
 * each one returns. Each send is awaited before the next starts, so every command runs in turn
 * even when an earlier one returns a not-found or duplicate-name event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
    internal sealed class CasoUsoAlterarImplemento
        : CommandHandler<AlterarImplemento>
    {
        private readonly Bus bus;

        public CasoUsoAlterarImplemento(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarImplemento request, CancellationToken cancellationToken)
        {
            // Collects the events of all four sub-commands, in the order they were sent, as the
            // single result.
            var eventos = new List<EventMessage>();

            eventos.AddRange(await bus.Send(new AlterarNomeImplemento(request.Identidade, request.NovoNome), cancellationToken)
                .NoSync());
            eventos.AddRange(await bus.Send(new AlterarLarguraImplemento(request.Identidade, request.Largura), cancellationToken)
                .NoSync());
            eventos.AddRange(await bus.Send(new AlterarTempoManobraImplemento(request.Identidade, request.TempoManobra), cancellationToken)
                .NoSync());
            eventos.AddRange(await bus.Send(new ReassociarEmpresaImplemento(request.Identidade, request.NovaEmpresa), cancellationToken)
                .NoSync());

            return eventos;
        }
    }
}
