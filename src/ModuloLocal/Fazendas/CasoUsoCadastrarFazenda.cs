/*
 * Registers a new farm through two commands: one lets the repository generate the identity, the
 * other takes an identity supplied by the caller. Both wrap the raw company and name into
 * Atributos and run PreValidacao, which returns a single error event or null when the checks pass.
 * They then meet in the private Handle, which builds the aggregate, applies the optional area and
 * contour, adds it inside a unit of work and returns FazendaCadastrada. For the caller-supplied
 * identity, a duplicate-identity check runs after PreValidacao and before anything is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Infrastructure.DependencyInversion.AutoRegistration;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas {
    [ServiceRegistration(typeof(CommandHandler<CadastrarFazenda>), typeof(CommandHandler<CadastrarFazendaComIdentidade>))]
    internal sealed class CasoUsoCadastrarFazenda : CommandHandler<CadastrarFazenda>, CommandHandler<CadastrarFazendaComIdentidade> {
		private readonly RepositorioFazenda repositorioFazenda;
		private readonly RepositorioEmpresa repositorioEmpresa;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoCadastrarFazenda(RepositorioFazenda repositorioFazenda, RepositorioEmpresa repositorioEmpresa, UnitOfWorkFactory unitOfWorkFactory) {
			this.repositorioFazenda = repositorioFazenda;
			this.repositorioEmpresa = repositorioEmpresa;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarFazenda request, System.Threading.CancellationToken cancellationToken) {
			Atributos atributos = new Atributos(request.Empresa, request.Nome);
			// A null result from PreValidacao means every check passed; any non-null sequence is
			// returned as the command's result unchanged.
			IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
	        if (erros != null) return erros;

			// A new identity is requested only after validation succeeds, so a rejected command
			// never asks the repository for one.
			IdentidadeFazenda identidade = await repositorioFazenda.CriarNovaIdentidade(cancellationToken).NoSync();
			return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		public async Task<IEnumerable<EventMessage>> Handle(CadastrarFazendaComIdentidade request, System.Threading.CancellationToken cancellationToken) {
			Atributos atributos = new Atributos(request.Empresa, request.Nome);
			IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
	        if (erros != null) return erros;

			IdentidadeFazenda identidade = new IdentidadeFazenda(request.Identidade);
			bool identidadeEncontrada = await repositorioFazenda.Existe(identidade, cancellationToken).NoSync();
			// An existing identity stops the command before the aggregate is built; name and
			// company were already checked, so those errors are reported first.
			if (identidadeEncontrada) return Resultado.Evento(new IdentidadeFazendaJaExiste(request.Identidade));
	        
	        return await Handle(identidade, atributos, request, cancellationToken).NoSync();
		}

		/// <summary>
		/// The name check runs before the company check, so when both would fail only
		/// NomeFazendaJaExiste is returned.
		/// </summary>
		private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, System.Threading.CancellationToken cancellationToken) {
			bool nomeFoiEncontrado = await repositorioFazenda.NomeExiste(atributos.Nome, cancellationToken).NoSync();
			if (nomeFoiEncontrado) return Resultado.Evento(new NomeFazendaJaExiste(atributos.Nome.Valor));
			
			bool empresaFoiEncontrada = await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken).NoSync();
			if (!empresaFoiEncontrada) return Resultado.Evento(new EmpresaNaoEncontrada(atributos.Empresa.Valor));
			
			return null;
		}

        /// <summary>
        /// The second public Handle passes a CadastrarFazendaComIdentidade here, so that type must
        /// be assignable to CadastrarFazenda; Area and Contorno are read the same way for both
        /// commands.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFazenda identidade, Atributos atributos, CadastrarFazenda request, System.Threading.CancellationToken cancellationToken) {
			Fazenda fazenda = new Fazenda(identidade, atributos.Nome, atributos.Empresa);
			// Area is nullable; when it is present its value is wrapped as hectares, and when it
			// is absent the aggregate's area is left as the constructor set it.
			if (request.Area != null) fazenda.AlterarArea(new Mathematics.Model.Dimensions.Area.Hectare(request.Area.Value));
			// The contour sequence is copied into an array before it becomes a Geometria.
			if (request.Contorno != null) fazenda.AlterarContorno(new Geometria(request.Contorno?.ToArray()));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                await unitOfWork.Begin().NoSync();
                await repositorioFazenda.Adicionar(fazenda, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event is filled from the aggregate's state after the changes; the
            // null-conditional operators give null area and contour when the aggregate has none.
            return Resultado.Evento(new FazendaCadastrada(fazenda.Identidade.Valor, fazenda.Nome.Valor, fazenda.Empresa.Valor, fazenda.Area?.Value, fazenda.Contorno?.Valor.ToArray()));
        }
        /// <summary>
        /// Turns the raw int company and string name into value objects once, so PreValidacao and
        /// the shared Handle work with the same wrapped values.
        /// </summary>
        private readonly struct Atributos {
			public readonly IdentidadeEmpresa Empresa;
			public readonly NomeEntidade Nome;

			public Atributos(int empresa, string nome) {
				Empresa = new IdentidadeEmpresa(empresa);
				Nome = new NomeEntidade(nome);
			}
		}
    }
}
