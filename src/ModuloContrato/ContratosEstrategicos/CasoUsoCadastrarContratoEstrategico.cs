/*
 * Registers a strategic contract keyed by a planning and an activity type. The request is first
 * converted into domain values by the private Atributos struct. PreValidacao then checks the
 * optional name for uniqueness and confirms that both referenced records exist. Only when it
 * returns null does the second Handle build the aggregate, add it inside a unit of work and report
 * it; every failure is returned as a single event, and the first failing check wins.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos
{
	internal sealed class CasoUsoCadastrarContratoEstrategico : CommandHandler<CadastrarContratoEstrategico>
	{
		private readonly RepositorioContratoEstrategico repositorioContratoEstrategico;
		private readonly RepositorioPlanejamento repositorioPlanejamento;
		private readonly RepositorioTipoAtividade repositorioTipoAtividade;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoCadastrarContratoEstrategico(
			RepositorioContratoEstrategico repositorioContratoEstrategico,
			RepositorioPlanejamento repositorioPlanejamento,
			RepositorioTipoAtividade repositorioTipoAtividade,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioContratoEstrategico = repositorioContratoEstrategico;
			this.repositorioPlanejamento = repositorioPlanejamento;
			this.repositorioTipoAtividade = repositorioTipoAtividade;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarContratoEstrategico request, CancellationToken cancellationToken)
		{
			// Atributos also maps the request status to a bool. For example, Aberto gives
			// EstaAberto true, while Encerrado or any other value gives false.
			var atributos = new Atributos(
				request.IdentidadePlanejamento,
				request.IdentidadeTipoAtividade,
				request.Nome,
				request.DataInicio,
				request.DataFim,
				request.Status);

			// A null result means every check passed; any non-null result is the rejection event
			// and is returned unchanged.
			var erros = await PreValidacao(atributos, cancellationToken).NoSync();
			if (erros != null)
				return erros;

			// The identity is the pair of planning and activity type, so the contract has no
			// separate key of its own.
			var identidade = new IdentidadeContratoEstrategico(
				atributos.Planejamento,
				atributos.TipoAtividade);

			return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
		{
			// A contract without a name skips the uniqueness query entirely, so an unnamed
			// contract is never rejected for its name.
			if (atributos.Nome != null)
			{
				var nomeFoiEncontrado = await repositorioContratoEstrategico.NomeExiste(atributos.Nome, cancellationToken).NoSync();

				if (nomeFoiEncontrado)
					return Resultado.Evento(new NomeContratoEstrategicoJaExiste(atributos.Nome.Valor));
			}

			// Checks run in the order name, activity type, planning. A request with both a taken
			// name and a missing planning reports only the name.
			var tipoAtividadeFoiEncontrada = await repositorioTipoAtividade.Existe(atributos.TipoAtividade, cancellationToken).NoSync();

			if (!tipoAtividadeFoiEncontrada)
				return Resultado.Evento(new TipoAtividadeNaoEncontrada(atributos.TipoAtividade.Valor));

			var planejamentoFoiEncontrada = await repositorioPlanejamento.Existe(atributos.Planejamento, cancellationToken).NoSync();

			if (!planejamentoFoiEncontrada)
				return Resultado.Evento(new PlanejamentoNaoEncontrado(atributos.Planejamento.Valor));

			// Null is the success signal that the public Handle tests for.
			return null;
		}

		private async Task<IEnumerable<EventMessage>> Handle(IdentidadeContratoEstrategico identidade, Atributos atributos, CadastrarContratoEstrategico request, CancellationToken cancellationToken)
		{
			// The constructor receives the already converted values; the activity type and
			// planning reach it only through the identity.
			var contratoEstrategico = new ContratoEstrategico(
				identidade,
				atributos.Nome,
				atributos.DataInicio,
				atributos.DataFim,
				atributos.EstaAberto);

			// Adicionar writes through the context opened by Begin. If it throws, Commit is not
			// reached and the using block disposes the unit of work.
			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioContratoEstrategico.Adicionar(contratoEstrategico, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event reads its values back from the aggregate. A null name is sent as null, and
			// EstaAberto is turned back into Aberto or Encerrado, so any request status other than
			// Aberto is reported as Encerrado.
			return Resultado.Evento(new ContratoEstrategicoCadastrado(
				contratoEstrategico.Identidade.Planejamento.Valor,
				contratoEstrategico.Identidade.TipoAtividade.Valor,
				contratoEstrategico.Nome?.Valor,
				contratoEstrategico.DataInicio,
				contratoEstrategico.DataFim,
				contratoEstrategico.EstaAberto ? StatusContrato.Aberto : StatusContrato.Encerrado));
		}

		/// <summary>
		/// Holds the request converted into domain types, so validation and construction share one
		/// set of values.
		/// </summary>
		private readonly struct Atributos
		{
			public readonly IdentidadePlanejamento Planejamento;
			public readonly IdentidadeTipoAtividade TipoAtividade;
			public readonly NomeEntidade Nome;
			public readonly DateTime? DataInicio;
			public readonly DateTime? DataFim;
			public readonly bool EstaAberto;

			public Atributos(
				int planejamento,
				int tipoAtividade,
				string nome,
				DateTime? dataInicio,
				DateTime? dataFim,
				StatusContrato status)
			{
				Planejamento = new (planejamento);
				TipoAtividade = new (tipoAtividade);
				// A null name stays null instead of being wrapped, which is what lets PreValidacao
				// skip the name check.
				Nome = nome != null ? new (nome) : null;
				DataInicio = dataInicio;
				DataFim = dataFim;
				// Only Aberto counts as open.
				EstaAberto = status == StatusContrato.Aberto;
			}
		}
	}
}
