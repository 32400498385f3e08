/*
 * Registers an aplicativo through one of two commands: in one the repository creates the identity,
 * and in the other the caller supplies it. Both commands first reject a name that is already in
 * use, then join a shared private Handle that builds the Aplicativo and adds it inside a unit of
 * work. Each outcome, rejection or success, comes back as a list of events rather than an
 * exception.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Aplicativos
{
	internal sealed class CasoUsoCadastrarAplicativo :
		CommandHandler<CadastrarAplicativo>,
		CommandHandler<CadastrarAplicativoComIdentidade>
	{
		private readonly RepositorioAplicativo repositorioAplicativo;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoCadastrarAplicativo(
			RepositorioAplicativo repositorioAplicativo,
			UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioAplicativo = repositorioAplicativo;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		/// <summary>
		/// The name check runs before CriarNovaIdentidade, so a duplicate name ends the command
		/// before any new identity is requested.
		/// </summary>
		public async Task<IEnumerable<EventMessage>> Handle(CadastrarAplicativo request, CancellationToken cancellationToken)
		{
			var atributos = new Atributos(request.Nome);

			var erros = await PreValidacao(atributos, cancellationToken).NoSync();
			// A non-null result holds the rejection event from PreValidacao and is returned as the
			// command's whole result.
			if (erros != null) return erros;

			var identidade = await repositorioAplicativo.CriarNovaIdentidade(cancellationToken).NoSync();

			return await Handle(identidade, atributos, cancellationToken).NoSync();
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarAplicativoComIdentidade request, CancellationToken cancellationToken)
		{
			var atributos = new Atributos(request.Nome);

			var erros = await PreValidacao(atributos, cancellationToken).NoSync();
			if(erros != null) return erros;

			var identidade = new IdentidadeAplicativo(request.Identidade);

			// The identity check comes after the name check, so when both the name and the
			// identity already exist, only NomeAplicativoJaExiste is returned.
			var identidadeEncontrada = await repositorioAplicativo.Existe(identidade, cancellationToken).NoSync();
			if(identidadeEncontrada) return Resultado.Evento(new IdentidadeAplicativoJaExiste(request.Identidade));

			return await Handle(identidade, atributos, cancellationToken).NoSync();
		}

		/// <summary>
		/// Returns null, not an empty list, when the name is free, because callers test for null;
		/// an empty sequence would end the command with no events and no registration.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
		{
			var nomeFoiEncontrado = await repositorioAplicativo.NomeExiste(atributos.Nome, cancellationToken).NoSync();
			if (nomeFoiEncontrado) return Resultado.Evento(new NomeAplicativoJaExiste(atributos.Nome.Valor));

			return null;
		}

		/// <summary>
		/// Both public handlers reach this method once their checks pass. Commit runs only after
		/// Adicionar completes; if Adicionar throws, the using block disposes the unit of work
		/// without committing and the exception propagates.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> Handle(IdentidadeAplicativo identidade, Atributos atributos, CancellationToken cancellationToken)
		{
			var aplicativo = new Aplicativo(identidade, atributos.Nome);

			using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioAplicativo.Adicionar(aplicativo, unitOfWork.Context).NoSync();

				unitOfWork.Commit();
			}

			// The event values are read from the constructed aggregate rather than from the
			// request.
			return Resultado.Evento(new AplicativoCadastrado(aplicativo.Identidade.Valor, aplicativo.Nome.Valor));
		}

		/// <summary>
		/// Wraps the raw name in a NomeEntidade once, so pre-validation and construction use the
		/// same value object.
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
