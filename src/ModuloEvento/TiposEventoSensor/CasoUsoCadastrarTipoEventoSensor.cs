/*
 * Registers new sensor event types through two commands: one lets the repository generate the
 * identity, the other takes the identity from the caller. Both build Atributos from the request
 * name, run PreValidacao to reject a name already in use, obtain an identity, and then pass to the
 * private Handle overload. That overload constructs the aggregate and adds it inside a unit of
 * work. With a caller-supplied identity, the handler also rejects an identity that already exists.
 * PreValidacao signals success with null and failure with the event list to return.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoSensor;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoSensor
{
	internal sealed class CasoUsoCadastrarTipoEventoSensor
		: CommandHandler<CadastrarTipoEventoSensor>,
		  CommandHandler<CadastrarTipoEventoSensorComIdentidade>
	{
		private readonly RepositorioTipoEventoSensor repositorioTipoEventoSensor;
		private readonly RepositorioPessoa repositorioPessoa;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoCadastrarTipoEventoSensor(RepositorioTipoEventoSensor repositorioTipoEventoSensor, RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioTipoEventoSensor = repositorioTipoEventoSensor;
			this.repositorioPessoa = repositorioPessoa;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoSensor request, CancellationToken cancellationToken)
		{
			// Building the name once in Atributos lets validation and creation share the same
			// NomeEntidade, and any exception from its constructor is raised before any repository
			// call.
			var atributos = new Atributos(request.Nome);

			IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();

			if (erros != null)
				return erros;

			// A new identity is requested only after the name check passes.
			var identidade = await repositorioTipoEventoSensor.CriarNovaIdentidade(cancellationToken).NoSync();

			return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoSensorComIdentidade request, CancellationToken cancellationToken)
		{
			var atributos = new Atributos(request.Nome);

			IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();

			if (erros != null)
				return erros;

			var identidade = new IdentidadeTipoEventoSensor(request.Identidade);
			// The identity check comes after the name check. If both the name and the identity are
			// duplicates, only NomeTipoEventoSensorJaExiste is returned.
			bool identidadeEncontrado = await repositorioTipoEventoSensor.Existe(identidade, cancellationToken).NoSync();

			if (identidadeEncontrado)
				return Resultado.Evento(new IdentidadeTipoEventoSensorJaExiste(request.Identidade));

			return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		/// <summary>
		/// Returns null when the name is free. Callers test for null, not for an empty sequence, to
		/// decide whether to continue.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
		{
			bool nomeFoiEncontrado = await repositorioTipoEventoSensor.NomeExiste(atributos.Nome, cancellationToken).NoSync();

			if (nomeFoiEncontrado)
				return Resultado.Evento(new NomeTipoEventoSensorJaExiste(atributos.Nome.Valor));

			return null;
		}

		/// <summary>
		/// Shared creation path for both public handlers. The returned TipoEventoSensorCadastrado
		/// takes its identity and name from the constructed aggregate rather than from the request.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoEventoSensor identidade, Atributos atributos, CadastrarTipoEventoSensor request, CancellationToken cancellationToken)
		{
			var tipoEvento = new TipoEventoSensor(identidade, atributos.Nome);

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioTipoEventoSensor.Adicionar(tipoEvento, unitOfWork.Context).NoSync();

				unitOfWork.Commit();
			}

			return Resultado.Evento(new TipoEventoSensorCadastrado(tipoEvento.Identidade.Valor, tipoEvento.Nome.Valor));
		}

		/// <summary>
		/// Readonly struct that carries the already-constructed name from validation into creation
		/// without building it twice.
		/// </summary>
		private readonly struct Atributos
		{
			public readonly NomeEntidade Nome;

			public Atributos(string nome)
			{
				Nome = new NomeEntidade(nome);
			}
		}
	}
}
