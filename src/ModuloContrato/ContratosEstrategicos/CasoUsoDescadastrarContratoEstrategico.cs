/*
 * Removes a strategic contract identified by its planning and activity type. The handler restores
 * the contract, asks the bus for a count of records referencing it, and removes it inside a unit
 * of work only when that count is zero. Not found, still referenced and removed each come back as
 * one event; the last two carry the contract's name, dates and status as read before removal.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos
{
	internal sealed class CasoUsoDescadastrarContratoEstrategico : CommandHandler<DescadastrarContratoEstrategico>
	{
		private readonly Bus bus;
		private readonly RepositorioContratoEstrategico repositorioContratoEstrategico;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoDescadastrarContratoEstrategico(
			Bus bus,
			RepositorioContratoEstrategico repositorioContratoEstrategico,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.bus = bus;
			this.repositorioContratoEstrategico = repositorioContratoEstrategico;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarContratoEstrategico request, CancellationToken cancellationToken)
		{
			var identidade = new IdentidadeContratoEstrategico(
				new IdentidadePlanejamento(request.IdentidadePlanejamento),
				new IdentidadeTipoAtividade(request.IdentidadeTipoAtividade));

			// A null result ends the command with a not-found event built from the raw request
			// ids.
			var contratoEstrategico = await repositorioContratoEstrategico.Restaurar(identidade, cancellationToken).NoSync();
			if (contratoEstrategico == null)
			{
				return Resultado.Evento(new ContratoEstrategicoNaoEncontrado(
					request.IdentidadePlanejamento,
					request.IdentidadeTipoAtividade));
			}

			// The sum comes from a query sent over the bus, not from this repository, and it is
			// awaited before any unit of work opens.
			var referenciasContratoEstrategico = await CalcularReferenciasContratoEstrategico(identidade, cancellationToken).NoSync();
			// Any positive total blocks removal. For example, a total of 3 returns the refusal
			// event and leaves the contract untouched, while 0 goes on to Remover.
			if (referenciasContratoEstrategico.Total > 0)
			{
				return Resultado.Evento(new NaoPermitidoDescadastrarContratoEstrategicoComSubordinados(
					identidade.Planejamento.Valor,
					identidade.TipoAtividade.Valor,
					contratoEstrategico.Nome?.Valor,
					contratoEstrategico.DataInicio,
					contratoEstrategico.DataFim,
					contratoEstrategico.EstaAberto ? StatusContrato.Aberto : StatusContrato.Encerrado));
			}

			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				// Remover runs on the context opened by Begin. An exception skips Commit, and the
				// using block disposes the unit of work.
				await repositorioContratoEstrategico.Remover(contratoEstrategico, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event uses the contract object restored earlier, so its name, dates and status
			// are still available after removal; EstaAberto false is reported as Encerrado.
			return Resultado.Evento(new ContratoEstrategicoDescadastrado(
				request.IdentidadePlanejamento,
				request.IdentidadeTipoAtividade,
				contratoEstrategico.Nome?.Valor,
				contratoEstrategico.DataInicio,
				contratoEstrategico.DataFim,
				contratoEstrategico.EstaAberto ? StatusContrato.Aberto : StatusContrato.Encerrado));
		}

		/// <summary>
		/// Returns the bus task directly without awaiting it, so the caller's await receives both
		/// the sum and any fault from Send.
		/// </summary>
		private Task<SomaReferenciasContratoEstrategico> CalcularReferenciasContratoEstrategico(IdentidadeContratoEstrategico identidade, CancellationToken cancellationToken)
		{
			return bus.Send(new ObterSomaReferenciasContratoEstrategico(
				identidade.Planejamento.Valor,
				identidade.TipoAtividade.Valor),
				cancellationToken);
		}
	}
}
