/*
 * Updates an alarm event's name, default value and unit of measure by sending one command for each
 * over the bus, then returns every event those commands produced as one list. The handler keeps no
 * state; each field change is handled and persisted by whatever receives the command.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosAlarme
{
    using Solribex.Dominio.Aplicacao;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoAlterarEventoAlarme : CommandHandler<AlterarEventoAlarme>
    {
        private readonly Bus bus;

        public CasoUsoAlterarEventoAlarme(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarEventoAlarme request, CancellationToken cancellationToken = default)
        {
            var eventos = new List<EventMessage>();

            // The sends are awaited one after another in the order name, default value, unit, and
            // each result is appended in turn. An exception in one send stops the later sends.
            eventos.AddRange(await bus.Send(new AlterarNomeEventoAlarme(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarValorPadraoEventoAlarme(request.Identidade, request.ValorPadrao), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarUnidadeMedidaEventoAlarme(request.Identidade, request.NovoUnidadeMedida), cancellationToken).NoSync());

            return eventos;
        }
    }
}
