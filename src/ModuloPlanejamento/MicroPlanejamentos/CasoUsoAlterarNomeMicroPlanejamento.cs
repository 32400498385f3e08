/*
 * Renames a micro-planning by the same restore, apply, check and save sequence as the short-name
 * handler, except that the name is required, so it is always wrapped and always checked for
 * uniqueness. Each failure ends with a single event and no save. Success returns the altered event
 * built from the request's raw values.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos
{
	internal sealed class CasoUsoAlterarNomeMicroPlanejamento : CommandHandler<AlterarNomeMicroPlanejamento>
	{
		private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarNomeMicroPlanejamento(RepositorioMicroPlanejamento repositorioMicroPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeMicroPlanejamento request, CancellationToken cancellationToken)
		{
			MicroPlanejamento? microPlanejamento = await repositorioMicroPlanejamento.Restaurar
			(
				new IdentidadeMicroPlanejamento
				(
					request.Identidade
				),
				cancellationToken
			).NoSync();

			if (microPlanejamento == null)
				return Resultado.Evento(new MicroPlanejamentoNaoEncontrado(request.Identidade));

			NomeEntidade nomeEntidade = new NomeEntidade(request.NovoNome);

			DomainEventCollection eventos = microPlanejamento.AlterarNome
			(
				nomeEntidade
			);

			// An unchanged name returns no events and skips both the uniqueness query and the
			// save.
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			// This query runs only after the aggregate has accepted the change, so a name equal to
			// the current one never reaches it.
			bool nomeEntidadeJaExiste = await repositorioMicroPlanejamento.NomeExiste
			(
				nomeEntidade,
				cancellationToken
			).NoSync();

			if (nomeEntidadeJaExiste)
				return Resultado.Evento(new NomeMicroPlanejamentoJaExiste(nomeEntidade.Valor));

			// Saving uses the unit of work's context, and Commit is reached only when Salvar
			// completes without throwing.
			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioMicroPlanejamento.Salvar
				(
					microPlanejamento,
					unitOfWork.Context
				).NoSync();

				unitOfWork.Commit();
			}

			// The event carries the request's identity and raw name, not values read back from the
			// aggregate.
			return Resultado.Evento
			(
				new NomeMicroPlanejamentoAlterado
				(
					request.Identidade,
					request.NovoNome
				)
			);
		}
	}
}
