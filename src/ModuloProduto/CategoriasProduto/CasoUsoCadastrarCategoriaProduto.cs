/*
 * Registers a new product category from either of two commands: one where the repository generates
 * the identity and one where the caller supplies it. Both paths build the name value first and
 * reject a name already in use. They then share one private Handle that creates the aggregate,
 * adds it within a unit of work and returns a registration event. The caller-supplied path also
 * checks that the identity is not already taken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloUsuario;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.CategoriasProduto
{
    internal sealed class CasoUsoCadastrarCategoriaProduto : CommandHandler<CadastrarCategoriaProduto>, CommandHandler<CadastrarCategoriaProdutoComIdentidade>
    {
        private readonly RepositorioCategoriaProduto repositorioCategoriaProduto;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarCategoriaProduto(RepositorioCategoriaProduto repositorioCategoriaProduto, RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioCategoriaProduto = repositorioCategoriaProduto;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarCategoriaProduto request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);
            // PreValidacao returns null when the name is free and an event list otherwise, so only
            // null means continue.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // A new identity is requested only after the name check passes.
            var identidade = await repositorioCategoriaProduto.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarCategoriaProdutoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeCategoriaProduto(request.Identidade);
            // The name is checked before the identity, so a command that repeats both an existing
            // name and an existing identity gets only the name conflict event.
            var identidadeEncontrada = await repositorioCategoriaProduto.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeCategoriaProdutoJaExiste(request.Identidade));

            // The with-identity command is passed where a CadastrarCategoriaProduto is expected,
            // so it must be usable as that type for this call to compile.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioCategoriaProduto.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeCategoriaProdutoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeCategoriaProduto identidade, Atributos atributos, CadastrarCategoriaProduto request, CancellationToken cancellationToken)
        {
            var categoriaProduto = new CategoriaProduto(
                identidade,
                atributos.Nome
            );

            // Adicionar and Commit share the unit of work's context; an exception from Adicionar
            // skips Commit and leaves the using block.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioCategoriaProduto.Adicionar(categoriaProduto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event takes its values from the created aggregate rather than from the request,
            // so it reports the name as held by NomeEntidade.
            return Resultado.Evento(new CategoriaProdutoCadastrada(categoriaProduto.Identidade.Valor, categoriaProduto.Nome.Valor));
        }

        /// <summary>
        /// Wraps the raw name once so the same NomeEntidade value serves both the uniqueness check
        /// and the new aggregate. It is built before any repository call in both public handlers.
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
