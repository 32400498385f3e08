/*
 * Deregisters a sensor event type. It restores the aggregate, then asks another handler through
 * the bus for the sum of references to that type. It refuses removal when the total is above zero,
 * and otherwise removes the aggregate inside a unit of work. The reference sum comes from
 * Bus.Send, not from this repository. Outcomes are returned as events: not found, not permitted
 * because of subordinates, or deregistered.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoSensor
{
	internal sealed class CasoUsoDescadastrarTipoEventoSensor
		: CommandHandler<DescadastrarTipoEventoSensor>
	{
		private readonly Bus bus;
		private readonly RepositorioTipoEventoSensor repositorioTipoEventoSensor;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoDescadastrarTipoEventoSensor(Bus bus, RepositorioTipoEventoSensor repositorioTipoEventoSensor, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.bus = bus;
			this.repositorioTipoEventoSensor = repositorioTipoEventoSensor;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoEventoSensor request, CancellationToken cancellationToken)
		{
			var identidade = new IdentidadeTipoEventoSensor(request.Identidade);

			TipoEventoSensor tipoEvento = await repositorioTipoEventoSensor.Restaurar(identidade, cancellationToken).NoSync();

			if (tipoEvento == null)
				return Resultado.Evento(new TipoEventoSensorNaoEncontrado(request.Identidade));

			// The reference query runs only after the type is known to exist, so a missing type
			// never triggers a bus call.
			var referenciasTipoEventoSensor = await CalcularReferenciasTipoEventoSensor(identidade, cancellationToken).NoSync();

			// Any positive total blocks removal. For example, a Total of 3 returns
			// NaoPermitidoDescadastrarTipoEventoSensorComSubordinados, and only a Total of zero or
			// less proceeds.
			if (referenciasTipoEventoSensor.Total > 0)
				return Resultado.Evento(new NaoPermitidoDescadastrarTipoEventoSensorComSubordinados(identidade.Valor));

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioTipoEventoSensor.Remover(tipoEvento, unitOfWork.Context).NoSync();

				// Commit runs only after Remover completes; if Remover throws, the unit of work is
				// disposed without it.
				unitOfWork.Commit();
			}

			return Resultado.Evento(new TipoEventoSensorDescadastrado(request.Identidade));
		}

		/// <summary>
		/// Returns the bus task without awaiting it, so the caller's await receives the reference
		/// sum or any exception from the send.
		/// </summary>
		private Task<SomaReferenciasTipoEventoSensor> CalcularReferenciasTipoEventoSensor(IdentidadeTipoEventoSensor identidade, CancellationToken cancellationToken)
		{
			return bus.Send(new ObterSomaReferenciasTipoEventoSensor(identidade.Valor), cancellationToken);
		}
	}
}
