/*
 * Splits a combined edit of an expense event into three single-field commands sent through the
 * bus, in the order name, default value, unit of measure. It returns every event they produce,
 * concatenated in that same order.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosGasto
{
  internal sealed class CasoUsoAlterarEventoGasto : CommandHandler<AlterarEventoGasto>
  {
    private readonly Bus bus;

    public CasoUsoAlterarEventoGasto(Bus bus)
    {
      this.bus = bus;
    }

    public async Task<IEnumerable<EventMessage>> Handle(AlterarEventoGasto request, CancellationToken cancellationToken)
    {
      var eventos = new List<EventMessage>();

      // Each send is awaited before the next one starts. No result is inspected, so a not-found or
      // no-change event from one send does not stop the sends after it.
      eventos.AddRange(await bus.Send(new AlterarNomeEventoGasto(request.Identidade, request.NovoNome), cancellationToken).NoSync());
      eventos.AddRange(await bus.Send(new AlterarValorPadraoEventoGasto(request.Identidade, request.ValorPadrao), cancellationToken).NoSync());
      eventos.AddRange(await bus.Send(new AlterarUnidadeMedidaEventoGasto(request.Identidade, request.NovoUnidadeMedida), cancellationToken).NoSync());

      return eventos;
    }
  }
}
