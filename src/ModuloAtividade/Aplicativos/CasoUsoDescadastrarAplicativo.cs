/*
 * Unregisters an aplicativo by first restoring it from the repository, then asking over the bus
 * how many references point to it. It refuses when the aplicativo is missing or still referenced;
 * otherwise it removes it inside a unit of work. Each outcome, including both refusals, is
 * returned as an event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Aplicativos
{
	internal sealed class CasoUsoDescadastrarAplicativo :
		CommandHandler<DescadastrarAplicativo>
	{
		private readonly Bus bus;
		private readonly RepositorioAplicativo repositorioAplicativo;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoDescadastrarAplicativo(
			Bus bus,
			RepositorioAplicativo repositorioAplicativo,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.bus = bus;
			this.repositorioAplicativo = repositorioAplicativo;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarAplicativo request, CancellationToken cancellationToken)
		{
			var identidade = new IdentidadeAplicativo(request.Identidade);
			var aplicativo = await repositorioAplicativo.Restaurar(identidade, cancellationToken).NoSync();

			// When Restaurar returns null, the not-found event is returned before any reference
			// query is sent.
			if(aplicativo == null) return Resultado.Evento(new AplicativoNaoEncontrado(request.Identidade));

			var referenciasAplicativo = await CalcularReferenciasAplicativo(identidade, cancellationToken).NoSync();
			// Any positive Total blocks removal. For example, a Total of 1 returns the rejection
			// event carrying identidade.Valor, and nothing is removed.
			if (referenciasAplicativo.Total > 0)
			{
				return Resultado.Evento(new NaoPermitidoDescadastrarAplicativoComSubordinados(identidade.Valor));
			}

			// Removes the aggregate restored above. Commit runs only after Remover completes, so
			// an exception leaves the unit of work disposed without a commit.
			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioAplicativo.Remover(aplicativo, unitOfWork.Context).NoSync();

				unitOfWork.Commit();
			}

			return Resultado.Evento(new AplicativoDescadastrado(request.Identidade));
		}

		/// <summary>
		/// The reference count comes from a query sent over the bus rather than from the
		/// repository; the reply is a SomaReferenciasAplicativo whose Total is checked above.
		/// </summary>
		private Task<SomaReferenciasAplicativo> CalcularReferenciasAplicativo(IdentidadeAplicativo identidade, CancellationToken cancellationToken)
		{
			return bus.Send(new ObterSomaReferenciasAplicativo(identidade.Valor), cancellationToken);
		}
	}
}
