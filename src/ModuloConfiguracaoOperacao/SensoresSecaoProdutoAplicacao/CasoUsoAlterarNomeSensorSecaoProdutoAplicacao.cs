/*
 * Renames one sensor of a product application section. The handler restores the sensor by the
 * composite key of section and sensor event, asks the aggregate to change its name, checks the new
 * name against the repository, and only then saves inside a unit of work. Each outcome comes back
 * as returned events rather than as an exception: not found, no change (no events), name already
 * taken, or renamed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao
{
	internal sealed class CasoUsoAlterarNomeSensorSecaoProdutoAplicacao : CommandHandler<AlterarNomeSensorSecaoProdutoAplicacao>
	{
		private readonly RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarNomeSensorSecaoProdutoAplicacao(
			RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioSensorSecaoProdutoAplicacao = repositorioSensorSecaoProdutoAplicacao;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeSensorSecaoProdutoAplicacao request, CancellationToken cancellationToken)
		{
			var identidadeSecaoProdutoAplicacao = new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao);
			var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

			// The key pairs the section identity with the sensor event identity, and a null result
			// is the only not-found case the handler checks.
			var sensorSecaoProdutoAplicacao = await repositorioSensorSecaoProdutoAplicacao.Restaurar(
				new IdentidadeSensorSecaoProdutoAplicacao(identidadeSecaoProdutoAplicacao, identidadeEventoSensor),
				cancellationToken).NoSync();

			if (sensorSecaoProdutoAplicacao == null)
			{
				return Resultado.Evento(new SensorSecaoProdutoAplicacaoNaoEncontrado(
					request.IdentidadeSecaoProdutoAplicacao,
					request.IdentidadeEventoSensor));
			}

			var nomeEntidade = new NomeEntidade(request.NovoNome);

			// The aggregate is changed in memory here, before the uniqueness query runs. If that
			// query rejects the name, the changed aggregate is simply never saved.
			var eventos = sensorSecaoProdutoAplicacao.AlterarNome(nomeEntidade);
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			// A request that repeats the current name has already returned above, so only a real
			// change reaches this lookup.
			if (await repositorioSensorSecaoProdutoAplicacao.NomeExiste(nomeEntidade, cancellationToken).NoSync())
				return Resultado.Evento(new NomeSensorSecaoProdutoAplicacaoJaExiste(nomeEntidade.Valor));

			// Salvar writes through the unit of work's context between Begin and Commit. If it
			// throws, Commit is skipped and the using block still disposes the unit of work.
			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioSensorSecaoProdutoAplicacao.Salvar(sensorSecaoProdutoAplicacao, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event echoes the request's raw values rather than reading them back from the
			// saved aggregate.
			return Resultado.Evento(new NomeSensorSecaoProdutoAplicacaoAlterado(
				request.IdentidadeSecaoProdutoAplicacao,
				request.IdentidadeEventoSensor,
				request.NovoNome));
		}
	}
}
