/*
 * Changes the start and end dates of an operational contract. It loads the aggregate, answers a
 * missing contract or an end before the start with an event, applies both dates, and saves inside
 * a unit of work only when at least one date actually changed. Outcomes are returned as events
 * rather than thrown.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais
{
	internal sealed class CasoUsoAlterarDatasContratoOperacional : CommandHandler<AlterarDatasContratoOperacional>
	{
		private readonly RepositorioContratoOperacional repositorioContratoOperacional;
		private readonly UnitOfWorkFactory unitOfWorkFactory;
		public CasoUsoAlterarDatasContratoOperacional(RepositorioContratoOperacional repositorioContratoOperacional, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioContratoOperacional = repositorioContratoOperacional;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarDatasContratoOperacional request, CancellationToken cancellationToken)
		{
			// The contract is keyed by the pair of service-order and operation identities, both
			// wrapped from the plain request values.
			var contratoOperacional = await repositorioContratoOperacional.Restaurar(new IdentidadeContratoOperacional(
				new IdentidadeOrdemServico(request.IdentidadeOrdemServico), new IdentidadeOperacao(request.IdentidadeOperacao)), cancellationToken).NoSync();

			if (contratoOperacional == null)
			{
				return Resultado.Evento(new ContratoOperacionalNaoEncontrado(request.IdentidadeOrdemServico, request.IdentidadeOperacao));
			}

			// A comparison between nullable dates is false when either is null, so this check
			// fires only when both are set, which makes the .Value reads below valid; a start on
			// day 10 with an end on day 5 is rejected, while a missing end passes.
			if (request.DataFim < request.DataInicio)
			{
				return Resultado.Evento(new NaoPermitidaDataFimMenorDataFimContratoOperacional(request.IdentidadeOrdemServico, request.IdentidadeOperacao,
						request.DataInicio.Value, request.DataFim.Value));
			}

			var eventosDataInicio = contratoOperacional.AlterarDataInicio(request.DataInicio);
			var eventosDataFim = contratoOperacional.AlterarDataFim(request.DataFim);

			// Saving is skipped only when both calls report no change; if just one date differs,
			// the whole aggregate is saved.
			if (eventosDataInicio.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>() && eventosDataFim.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioContratoOperacional.Salvar(contratoOperacional, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event echoes the requested dates, which may include nulls.
			return Resultado.Evento(new DatasContratoOperacionalAlterado(request.IdentidadeOrdemServico, request.IdentidadeOperacao,
				request.DataInicio, request.DataFim));
		}
	}
}
