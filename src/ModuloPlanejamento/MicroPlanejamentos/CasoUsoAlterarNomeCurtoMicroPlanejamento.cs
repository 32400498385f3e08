/*
 * Changes a micro-planning's short name by restoring the aggregate, letting it apply the change,
 * checking that no other record already uses the new value, and only then saving it inside a unit
 * of work. Each failing step ends the handler with one event that says why, and nothing is saved
 * on those paths. Success returns a single altered event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos
{
	internal sealed class CasoUsoAlterarNomeCurtoMicroPlanejamento : CommandHandler<AlterarNomeCurtoMicroPlanejamento>
	{
		private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarNomeCurtoMicroPlanejamento(RepositorioMicroPlanejamento repositorioMicroPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeCurtoMicroPlanejamento request, CancellationToken cancellationToken)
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

			// A null request value is passed on as null rather than wrapped, and the uniqueness
			// query below is skipped for it.
			NomeCurtoEntidade? nomeCurtoEntidade = request.NovoNomeCurto == null ? null : new NomeCurtoEntidade(request.NovoNomeCurto);

			DomainEventCollection eventos = microPlanejamento.AlterarNomeCurto
			(
				nomeCurtoEntidade
			);

			// Returning here, before the uniqueness query, keeps an unchanged value from being
			// checked against stored data, where it could match this record's own short name.
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			bool nomeCurtoEntidadeJaExiste = nomeCurtoEntidade != null;
			if (nomeCurtoEntidadeJaExiste)
				nomeCurtoEntidadeJaExiste = await repositorioMicroPlanejamento.NomeCurtoExiste
				(
					nomeCurtoEntidade!,
					cancellationToken
				).NoSync();

			// The aggregate was already changed in memory above, so returning here without saving
			// discards that change.
			if (nomeCurtoEntidadeJaExiste)
				return Resultado.Evento(new NomeCurtoMicroPlanejamentoJaExiste(nomeCurtoEntidade!.Valor));

			// Commit runs only after Salvar completes; if Salvar throws, the unit of work is
			// disposed without committing.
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

			return Resultado.Evento
			(
				new NomeCurtoMicroPlanejamentoAlterado
				(
					request.Identidade,
					request.NovoNomeCurto
				)
			);
		}
	}
}
