/*
 * Renames a sensor event type. It restores the aggregate, applies the new name, checks that the
 * name is unique in the repository, and then saves inside a unit of work. The name is applied to
 * the in-memory aggregate before the uniqueness check. So an unchanged name returns no events
 * without querying NomeExiste. A name already in use returns NomeTipoEventoSensorJaExiste, and the
 * modified aggregate is never persisted.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Domain.Model.Languages;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoSensor
{
	internal sealed class CasoUsoAlterarNomeTipoEventoSensor
		: CommandHandler<AlterarNomeTipoEventoSensor>
	{
		private readonly RepositorioTipoEventoSensor repositorioTipoEventoSensor;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarNomeTipoEventoSensor(RepositorioTipoEventoSensor repositorioTipoEventoSensor, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioTipoEventoSensor = repositorioTipoEventoSensor;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoEventoSensor request, CancellationToken cancellationToken)
		{
			TipoEventoSensor categoriaEventoSensor = await repositorioTipoEventoSensor.Restaurar(new IdentidadeTipoEventoSensor(request.Identidade), cancellationToken).NoSync();

			if (categoriaEventoSensor == null)
				return Resultado.Evento(new TipoEventoSensorNaoEncontrado(request.Identidade));

			// The NomeEntidade is built once and reused for both the aggregate change and the
			// uniqueness query, so both see the same value.
			var nomeEntidade = new NomeEntidade(request.NovoNome);
			DomainEventCollection eventos = categoriaEventoSensor.AlterarNome(nomeEntidade);

			// Returning here for an unchanged name means the NomeExiste check below runs only for
			// a name that differs from the type's current one.
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			// NomeExiste takes only the name, not the identity, so any stored sensor event type
			// with that name blocks the rename.
			bool existeNomeEntidade = await repositorioTipoEventoSensor.NomeExiste(nomeEntidade, cancellationToken).NoSync();

			if (existeNomeEntidade)
				return Resultado.Evento(new NomeTipoEventoSensorJaExiste(nomeEntidade.Valor));

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioTipoEventoSensor.Salvar(categoriaEventoSensor, unitOfWork.Context).NoSync();

				// Commit is the last step inside the using block, so an exception from Salvar
				// leaves the unit of work uncommitted when it is disposed.
				unitOfWork.Commit();
			}

			return Resultado.Evento(new NomeTipoEventoSensorAlterado(request.Identidade, request.NovoNome));
		}
	}
}
