/*
 * Registers a new micro-planning from either of two commands: in one the repository generates the
 * identity, in the other the caller supplies it. Both wrap their raw fields into Atributos, run
 * the same pre-validation and settle on an identity. They then hand off to the private Handle,
 * which builds the aggregate and adds it within a unit of work. Pre-validation and the
 * supplied-identity check each stop at the first problem and return one event, and nothing is
 * written unless every check passes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos
{
	internal sealed class CasoUsoCadastrarMicroPlanejamento : CommandHandler<CadastrarMicroPlanejamento>, CommandHandler<CadastrarMicroPlanejamentoComIdentidade>
	{
		private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
		private readonly RepositorioPlanejamento repositorioPlanejamento;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoCadastrarMicroPlanejamento(
			RepositorioMicroPlanejamento repositorioMicroPlanejamento,
			RepositorioPlanejamento repositorioPlanejamento,

			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
			this.repositorioPlanejamento = repositorioPlanejamento;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarMicroPlanejamento request, CancellationToken cancellationToken)
		{
			Atributos atributos = new Atributos
			(
				request.IdentidadePlanejamento,
				request.Nome,
				request.NomeCurto
			);

			// A non-null result means validation failed; because the identity is requested only
			// after this, CriarNovaIdentidade is never called for a rejected command.
			IEnumerable<EventMessage>? erros = await PreValidacao(atributos, cancellationToken).NoSync();
			if (erros != null)
				return erros;

			IdentidadeMicroPlanejamento identidade = await repositorioMicroPlanejamento.CriarNovaIdentidade(cancellationToken).NoSync();

			return await Handle
			(
				identidade,
				atributos,
				cancellationToken
			).NoSync();
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarMicroPlanejamentoComIdentidade request, CancellationToken cancellationToken)
		{
			Atributos atributos = new Atributos
			(
				request.IdentidadePlanejamento,
				request.Nome,
				request.NomeCurto
			);

			IEnumerable<EventMessage>? erros = await PreValidacao(atributos, cancellationToken).NoSync();
			if (erros != null)
				return erros;

			IdentidadeMicroPlanejamento identidade = new IdentidadeMicroPlanejamento(request.Identidade);

			bool identidadeEncontrada = await repositorioMicroPlanejamento.Existe
			(
				identidade,
				cancellationToken
			).NoSync();

			// A caller-chosen identity already in use is rejected with an event that carries both
			// the planning identity and the requested micro-planning identity.
			if (identidadeEncontrada)
				return Resultado.Evento(new IdentidadeMicroPlanejamentoJaExiste(request.IdentidadePlanejamento, request.Identidade));

			return await Handle
			(
				identidade,
				atributos,
				cancellationToken
			).NoSync();
		}

		/// <summary>
		/// Checks run in a fixed order (name, then owning planning, then short name), and the first
		/// failure is returned as a single event; null means every check passed. For example, a
		/// command whose name is taken and whose planning is missing reports only the name
		/// conflict.
		/// </summary>
		private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
		{
			bool nomeFoiEncontrado = await repositorioMicroPlanejamento.NomeExiste(atributos.Nome, cancellationToken).NoSync();

			if (nomeFoiEncontrado)
				return Resultado.Evento(new NomeMicroPlanejamentoJaExiste(atributos.Nome.Valor));

			bool planejamentoFoiEncontrada = await repositorioPlanejamento.Existe(atributos.Planejamento, cancellationToken).NoSync();

			if (!planejamentoFoiEncontrada)
				return Resultado.Evento(new PlanejamentoNaoEncontrado(atributos.Planejamento.Valor));

			// The short name is optional, and a missing one is not checked for uniqueness.
			if (atributos.NomeCurto != null)
			{
				bool nomeCurtoEncontrado = await repositorioMicroPlanejamento.NomeCurtoExiste(atributos.NomeCurto, cancellationToken).NoSync();

				if (nomeCurtoEncontrado)
					return Resultado.Evento(new NomeCurtoMicroPlanejamentoJaExiste(atributos.NomeCurto.Valor));
			}

			return null;
		}

		private async Task<IEnumerable<EventMessage>> Handle
		(
			IdentidadeMicroPlanejamento identidade,
			Atributos atributos,
			CancellationToken cancellationToken
		)
		{
			MicroPlanejamento microPlanejamento = new MicroPlanejamento
			(
				identidade,
				atributos.Planejamento,
				atributos.Nome
			);

			// The short name is set through the aggregate's own change method after construction,
			// and the events that call returns are not used here.
			if (atributos.NomeCurto != null)
				microPlanejamento.AlterarNomeCurto(atributos.NomeCurto);

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioMicroPlanejamento.Adicionar
				(
					microPlanejamento,
					unitOfWork.Context
				).NoSync();

				unitOfWork.Commit();
			}

			// The registered event is built from the aggregate's values, so it reports the
			// identity actually assigned, including a generated one.
			return Resultado.Evento
			(
				new MicroPlanejamentoCadastrado
				(
					microPlanejamento.Identidade.Valor,
					microPlanejamento.Planejamento.Valor,
					microPlanejamento.Nome.Valor,
					microPlanejamento.NomeCurto?.Valor
				)
			);
		}

		/// <summary>
		/// Wraps the raw command fields into domain value types once, so both public handlers
		/// validate and build from the same objects; a null short name stays null.
		/// </summary>
		private readonly struct Atributos
		{
			public readonly IdentidadePlanejamento Planejamento;
			public readonly NomeEntidade Nome;
			public readonly NomeCurtoEntidade? NomeCurto;

			public Atributos(int planejamento, string nome, string? nomeCurto)
			{
				Planejamento = new IdentidadePlanejamento(planejamento);
				Nome = new NomeEntidade(nome);
				NomeCurto = nomeCurto != null ? new NomeCurtoEntidade(nomeCurto) : null;
			}
		}
	}
}
