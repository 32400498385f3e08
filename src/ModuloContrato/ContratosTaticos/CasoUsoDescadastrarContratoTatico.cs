/*
 * Removes a tactical contract identified by a micro-planning and an activity. It loads the
 * aggregate, asks over the bus for the total of references to it, refuses removal while that total
 * is above zero, and otherwise removes it inside a unit of work. Each outcome, including failures,
 * comes back as one event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos
{
	internal sealed class CasoUsoDescadastrarContratoTatico : CommandHandler<DescadastrarContratoTatico>
	{
		private readonly Bus bus;
		private readonly RepositorioContratoTatico repositorioContratoTatico;
		private readonly UnitOfWorkFactory unitOfWorkFactory;
		public CasoUsoDescadastrarContratoTatico(Bus bus, RepositorioContratoTatico repositorioContratoTatico, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.bus = bus;
			this.repositorioContratoTatico = repositorioContratoTatico;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarContratoTatico request, CancellationToken cancellationToken)
		{
			var identidade = new IdentidadeContratoTatico(new IdentidadeMicroPlanejamento(request.IdentidadeMicroPlanejamento), new IdentidadeAtividade(request.IdentidadeAtividade));

			// A missing contract is reported as an event before any reference lookup is made.
			var contratoTatico = await repositorioContratoTatico.Restaurar(identidade, cancellationToken).NoSync();
			if (contratoTatico == null)
			{
				return Resultado.Evento(new ContratoTaticoNaoEncontrado(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade));
			}

			var referenciasContratoTatico = await CalcularReferenciasContratoTatico(identidade, cancellationToken).NoSync();
			// Any positive total blocks removal: a total of 3 yields the refusal event and nothing
			// is changed, while a total of zero lets the removal proceed.
			if (referenciasContratoTatico.Total > 0)
			{
				return Resultado.Evento(new NaoPermitidoDescadastrarContratoTaticoComSubordinados(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade));
			}

			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioContratoTatico.Remover(contratoTatico, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event copies the name, dates and status from the aggregate loaded before
			// removal, so subscribers see what was deleted; a false open flag is reported as
			// Fechado.
			return Resultado.Evento(new ContratoTaticoDescadastrado(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, 
					contratoTatico.Nome?.Valor, contratoTatico.DataInicio, contratoTatico.DataFim, contratoTatico.EstaAberto ? StatusContrato.Aberto : StatusContrato.Fechado));
		}
		/// <summary>
		/// The reference total is requested as a query through the bus using the plain integer
		/// identities; the task is returned unawaited for the caller to await.
		/// </summary>
		private Task<SomaReferenciasContratoTatico> CalcularReferenciasContratoTatico(IdentidadeContratoTatico identidade, CancellationToken cancellationToken)
		{
			return bus.Send(new ObterSomaReferenciasContratoTatico(identidade.MicroPlanejamento.Valor, identidade.Atividade.Valor), cancellationToken);
		}
	}
}
