/*
 * Registers a tactical contract identified by a micro-planning and an activity. The request is
 * first converted into value objects and then prevalidated: the name must be unused, both
 * referenced aggregates must exist, and a strategic contract must exist for the micro-planning's
 * planning and the activity's type. Only after that is the new aggregate built, added within a
 * unit of work and announced with a registration event. Each failure stops processing and is
 * returned as a single event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos
{
	internal sealed class CasoUsoCadastrarContratoTatico : CommandHandler<CadastrarContratoTatico>
	{
		private readonly RepositorioContratoTatico repositorioContratoTatico;
		private readonly RepositorioContratoEstrategico repositorioContratoEstrategico;
		private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
		private readonly RepositorioAtividade repositorioAtividade;
		private readonly UnitOfWorkFactory unitOfWorkFactory;
		public CasoUsoCadastrarContratoTatico(RepositorioContratoTatico repositorioContratoTatico, RepositorioContratoEstrategico repositorioContratoEstrategico,
			RepositorioMicroPlanejamento repositorioMicroPlanejamento, RepositorioAtividade repositorioAtividade, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioContratoTatico = repositorioContratoTatico;
			this.repositorioContratoEstrategico = repositorioContratoEstrategico;
			this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
			this.repositorioAtividade = repositorioAtividade;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarContratoTatico request, CancellationToken cancellationToken)
		{
			var atributos = new Atributos(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.Nome, request.DataInicio, request.DataFim, request.Status);

			// A null result means every check passed; any non-null value is the failure event,
			// returned as is.
			var erros = await PreValidacao(atributos, cancellationToken).NoSync();
			if (erros != null) return erros;

			var identidade = new IdentidadeContratoTatico(atributos.MicroPlanejamento, atributos.Atividade);

			return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure wins: name clash, then missing
		/// strategic contract, then missing activity, then missing micro-planning. When both the
		/// activity and the micro-planning are missing, only the activity failure is reported.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
		{
			// Unnamed contracts skip the uniqueness lookup entirely.
			if (atributos.Nome != null)
			{
				var nomeFoiEncontrado = await repositorioContratoTatico.NomeExiste(atributos.Nome, cancellationToken).NoSync();
				if (nomeFoiEncontrado) return Resultado.Evento(new NomeContratoTaticoJaExiste(atributos.Nome.Valor));
			}
			var atividade = await repositorioAtividade.Restaurar(atributos.Atividade, cancellationToken).NoSync();
			var microPlanejamento = await repositorioMicroPlanejamento.Restaurar(atributos.MicroPlanejamento, cancellationToken).NoSync();

			// The strategic contract key needs data from both loaded aggregates, so this check can
			// only run when both exist; otherwise it is skipped and the not-found checks below
			// report the gap.
			if (microPlanejamento != null && atividade != null)
			{
				var contratoEstrategicoFoiEncontrado = await repositorioContratoEstrategico.Existe(new IdentidadeContratoEstrategico(
					new IdentidadePlanejamento(microPlanejamento.Planejamento.Valor), new IdentidadeTipoAtividade(atividade.TipoAtividade.Valor)), cancellationToken).NoSync();

				if (!contratoEstrategicoFoiEncontrado)
				{
					return Resultado.Evento(new ContratoEstrategicoNaoEncontrado(microPlanejamento.Planejamento.Valor, atividade.TipoAtividade.Valor));
				}
			}

			var atividadeFoiEncontrada = atividade != null;
			if (!atividadeFoiEncontrada) return Resultado.Evento(new AtividadeNaoEncontrada(atributos.Atividade.Valor));

			var microPlanejamentoFoiEncontrada = microPlanejamento != null;
			if (!microPlanejamentoFoiEncontrada) return Resultado.Evento(new MicroPlanejamentoNaoEncontrado(atributos.MicroPlanejamento.Valor));

			return null;
		}

		/// <summary>
		/// Builds the aggregate from the converted attributes, adds it inside a unit of work and
		/// commits before building the event.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> Handle(IdentidadeContratoTatico identidade, Atributos atributos, CadastrarContratoTatico request, CancellationToken cancellationToken)
		{
			var contratoTatico = new ContratoTatico(identidade, atributos.Nome, atributos.DataInicio, atributos.DataFim, atributos.EstaAberto);

			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();
				await repositorioContratoTatico.Adicionar(contratoTatico, unitOfWork.Context).NoSync();
				unitOfWork.Commit();
			}

			// The event is built from the stored aggregate rather than the request, so status is
			// reported only as Aberto or Fechado: a request with any other status comes back as
			// Fechado.
			return Resultado.Evento(new ContratoTaticoCadastrado(contratoTatico.Identidade.MicroPlanejamento.Valor, contratoTatico.Identidade.Atividade.Valor,
					contratoTatico.Nome?.Valor, contratoTatico.DataInicio, contratoTatico.DataFim, contratoTatico.EstaAberto ? StatusContrato.Aberto : StatusContrato.Fechado));
		}

		/// <summary>
		/// Holds the request fields converted to domain value objects, so prevalidation and
		/// creation share one conversion.
		/// </summary>
		private readonly struct Atributos
		{
			public readonly IdentidadeAtividade Atividade;
			public readonly IdentidadeMicroPlanejamento MicroPlanejamento;
			public readonly NomeEntidade Nome;
			public readonly System.DateTime? DataInicio;
			public readonly System.DateTime? DataFim;
			public readonly bool EstaAberto;

			public Atributos(int microPlanejamento, int atividade, string nome, System.DateTime? dataInicio, System.DateTime? dataFim, StatusContrato status)
			{
				this.MicroPlanejamento = new IdentidadeMicroPlanejamento(microPlanejamento);
				this.Atividade = new IdentidadeAtividade(atividade);
				// A null name stays null instead of becoming a NomeEntidade, which is what lets
				// the name check be skipped.
				this.Nome = nome != null ? new NomeEntidade(nome) : null;
				this.DataInicio = dataInicio;
				this.DataFim = dataFim;
				// The contract status is reduced to a flag: only Aberto gives true, every other
				// value gives false.
				this.EstaAberto = status == StatusContrato.Aberto;
			}
		}
	}
}
