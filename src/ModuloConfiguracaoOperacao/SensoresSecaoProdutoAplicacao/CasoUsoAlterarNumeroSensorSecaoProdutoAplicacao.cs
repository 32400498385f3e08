/*
 * Changes the number of one sensor of a product application section, following the same restore,
 * change and save sequence as the rename handler but with no uniqueness check on the new number. A
 * missing sensor yields a not-found event, an unchanged number yields no events, and a saved
 * change yields an event carrying the request's values.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao
{
	internal sealed class CasoUsoAlterarNumeroSensorSecaoProdutoAplicacao : CommandHandler<AlterarNumeroSensorSecaoProdutoAplicacao>
	{
		private readonly RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarNumeroSensorSecaoProdutoAplicacao(
			RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioSensorSecaoProdutoAplicacao = repositorioSensorSecaoProdutoAplicacao;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroSensorSecaoProdutoAplicacao request, CancellationToken cancellationToken)
		{
			var identidadeSecaoProdutoAplicacao = new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao);
			var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

			// The sensor is looked up by the pair of section and sensor event identities, and a
			// null result is treated as not found.
			var sensorSecaoProdutoAplicacao = await repositorioSensorSecaoProdutoAplicacao.Restaurar(
				new IdentidadeSensorSecaoProdutoAplicacao(identidadeSecaoProdutoAplicacao, identidadeEventoSensor),
				cancellationToken).NoSync();

			if (sensorSecaoProdutoAplicacao == null)
			{
				return Resultado.Evento(new SensorSecaoProdutoAplicacaoNaoEncontrado(
					request.IdentidadeSecaoProdutoAplicacao,
					request.IdentidadeEventoSensor));
			}

			var numeroSensor = new NumeroSensor(request.NovoNumeroSensor);

			// The aggregate decides whether the number differs. A NenhumaAlteracaoFoiRealizada
			// event among its results ends the command before any unit of work is opened, so
			// nothing is written.
			var eventos = sensorSecaoProdutoAplicacao.AlterarNumeroSensor(numeroSensor);
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			// Begin must come before Salvar because Salvar writes through unitOfWork.Context. An
			// exception from Salvar skips Commit, and the using block disposes the unit of work.
			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioSensorSecaoProdutoAplicacao.Salvar(sensorSecaoProdutoAplicacao, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// NovoNumeroSensor is passed through as received, not read back from the aggregate.
			return Resultado.Evento(new NumeroSensorSecaoProdutoAplicacaoAlterado(
				request.IdentidadeSecaoProdutoAplicacao,
				request.IdentidadeEventoSensor,
				request.NovoNumeroSensor));
		}
	}
}
