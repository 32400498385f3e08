/*
 * Turns one whole-contract change into four narrower commands sent over the bus, for name, dates,
 * status and application map, each addressed by the same service-order and operation identities.
 * Each send is awaited before the next starts, and the events they return are concatenated in that
 * order.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais
{
	internal sealed class CasoUsoAlterarContratoOperacional : CommandHandler<AlterarContratoOperacional>
	{
		private readonly Bus bus;
		public CasoUsoAlterarContratoOperacional(Bus bus) => this.bus = bus;

		public async Task<IEnumerable<EventMessage>> Handle(AlterarContratoOperacional request, CancellationToken cancellationToken)
		{
			var eventos = new List<EventMessage>();
			// If any sent command throws, the later ones are never sent, and changes already made
			// by the earlier ones are not undone here.
			eventos.AddRange(await bus.Send(new AlterarNomeContratoOperacional(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NovoNome), cancellationToken).NoSync());
			eventos.AddRange(await bus.Send(new AlterarDatasContratoOperacional(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.DataInicio, request.DataFim), cancellationToken).NoSync());
			eventos.AddRange(await bus.Send(new AlterarStatusContratoOperacional(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.Status), cancellationToken).NoSync());
			eventos.AddRange(await bus.Send(new AlterarMapaAplicacaoContratoOperacional(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.MapaAplicacao), cancellationToken).NoSync());
			return eventos;
		}
	}
}
