/*
 * Splits a combined change into two narrower commands and sends them through the bus in order:
 * first the name change, then the short-name change. It returns the events from both in that same
 * order. The second command is sent regardless of which events the first one returned, and the
 * same cancellation token goes to both sends.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos
{
	internal sealed class CasoUsoAlterarMicroPlanejamento : CommandHandler<AlterarMicroPlanejamento>
	{
		private readonly Bus bus;

		public CasoUsoAlterarMicroPlanejamento(Bus bus)
			=> this.bus = bus;

		public async Task<IEnumerable<EventMessage>> Handle(AlterarMicroPlanejamento request, CancellationToken cancellationToken)
		{
			List<EventMessage> eventos = new List<EventMessage>();

			eventos.AddRange
			(
				await bus.Send
				(
					new AlterarNomeMicroPlanejamento
					(
						request.Identidade,
						request.NovoNome
					), cancellationToken
				).NoSync()
			);

			eventos.AddRange
			(
				await bus.Send
				(
					new AlterarNomeCurtoMicroPlanejamento
					(
						request.Identidade,
						request.NovoNomeCurto
					), cancellationToken
				).NoSync()
			);

			return eventos;
		}
	}
}
