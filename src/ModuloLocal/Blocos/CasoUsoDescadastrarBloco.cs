/*
 * Deregisters a block with the same steps as the other removal handlers: restore, query references
 * through the bus, refuse when any remain, otherwise remove inside a unit of work. A missing block
 * returns BlocoNaoEncontrado before any bus call is made. The reference sum comes from another
 * handler via Bus.Send, and only its Total is inspected. The handler returns one event for each
 * outcome.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Blocos
{
	internal sealed class CasoUsoDescadastrarBloco
		: CommandHandler<DescadastrarBloco>
	{
		private readonly Bus bus;
		private readonly RepositorioBloco repositorioBloco;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoDescadastrarBloco(Bus bus, RepositorioBloco repositorioBloco, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.bus = bus;
			this.repositorioBloco = repositorioBloco;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(DescadastrarBloco request, CancellationToken cancellationToken)
		{
			var identidade = new IdentidadeBloco(request.Identidade);

			var bloco = await repositorioBloco.Restaurar(identidade, cancellationToken).NoSync();

			if (bloco == null)
				return Resultado.Evento(new BlocoNaoEncontrado(request.Identidade));

			var referenciasBloco = await CalcularReferenciasBloco(identidade, cancellationToken).NoSync();

			// A Total above zero means the block still has subordinates. For example, a Total of 1
			// returns NaoPermitidoDescadastrarBlocoComSubordinados with the block's identity
			// value.
			if (referenciasBloco.Total > 0)
				return Resultado.Evento(new NaoPermitidoDescadastrarBlocoComSubordinados(identidade.Valor));

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioBloco.Remover(bloco, unitOfWork.Context).NoSync();

				// Commit follows Remover inside the using block, so a failed removal leaves the
				// unit of work uncommitted when it is disposed.
				unitOfWork.Commit();
			}

			return Resultado.Evento(new BlocoDescadastrado(request.Identidade));
		}

		/// <summary>
		/// Wraps the block identity value in an ObterSomaReferenciasBloco query and hands back the
		/// bus task unawaited.
		/// </summary>
		private Task<SomaReferenciasBloco> CalcularReferenciasBloco(IdentidadeBloco identidade, CancellationToken cancellationToken)
		{
			return bus.Send(new ObterSomaReferenciasBloco(identidade.Valor), cancellationToken);
		}
	}
}
