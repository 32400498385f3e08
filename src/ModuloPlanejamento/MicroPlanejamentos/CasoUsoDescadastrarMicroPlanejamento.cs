/*
 * Removes a micro-planning only when nothing else refers to it. The aggregate is restored, a
 * reference count is obtained by sending a query through the bus, and removal happens inside a
 * unit of work only if that count is zero. A missing record and a record that is still referenced
 * each end with a single refusal event and no write.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos
{
	internal sealed class CasoUsoDescadastrarMicroPlanejamento : CommandHandler<DescadastrarMicroPlanejamento>
	{
		private readonly Bus bus;
		private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoDescadastrarMicroPlanejamento
		(
			Bus bus,
			RepositorioMicroPlanejamento repositorioMicroPlanejamento,
			UnitOfWorkFactory unitOfWorkFactory
		)
		{
			this.bus = bus;
			this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarMicroPlanejamento request, CancellationToken cancellationToken)
		{
			IdentidadeMicroPlanejamento identidade = new IdentidadeMicroPlanejamento
			(
				request.Identidade
			);

			MicroPlanejamento? microPlanejamento = await repositorioMicroPlanejamento.Restaurar(identidade, cancellationToken).NoSync();

			if (microPlanejamento == null)
				return Resultado.Evento(new MicroPlanejamentoNaoEncontrado(request.Identidade));

			// The count comes from a separate query sent over the bus, and any positive Total, for
			// example 1, blocks removal.
			SomaReferenciasMicroPlanejamento referenciasMicroPlanejamento = await CalcularReferenciasMicroPlanejamento(identidade, cancellationToken).NoSync();

			if (referenciasMicroPlanejamento.Total > 0)
				return Resultado.Evento(new NaoPermitidoDescadastrarMicroPlanejamentoComSubordinados(identidade.Valor));

			// Remover receives the restored aggregate, not just its identity, together with the
			// unit of work's context; Commit is reached only if Remover completes.
			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioMicroPlanejamento.Remover
				(
					microPlanejamento,
					unitOfWork.Context
				).NoSync();

				unitOfWork.Commit();
			}

			// The removal event echoes the raw identity from the request.
			return Resultado.Evento(new MicroPlanejamentoDescadastrado(request.Identidade));
		}

		/// <summary>
		/// Returns the bus task directly rather than awaiting it, so the caller's await observes
		/// the query's result or exception.
		/// </summary>
		private Task<SomaReferenciasMicroPlanejamento> CalcularReferenciasMicroPlanejamento(IdentidadeMicroPlanejamento identidade, CancellationToken cancellationToken)
			=> bus.Send
			(
				new ObterSomaReferenciasMicroPlanejamento
				(
					identidade.Valor
				),
				cancellationToken
			);
	}
}
