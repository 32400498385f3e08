/*
 * Registers a new product type under a product category through two commands. In one, the
 * repository generates the identity; in the other, the caller supplies it. Both entry points build
 * the shared Atributos, reject a name already in use through PreValidacao and settle on an
 * identity. Both then converge on the private Handle overload, which creates the TipoProduto, adds
 * it within a unit of work and returns TipoProdutoCadastrado. The supplied-identity path
 * additionally rejects an identity that already exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoTipoProduto;
using Solribex.Dominio.Aplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Modelo;
using IdentidadeTipoProduto = Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto.IdentidadeTipoProduto;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.TiposProduto
{
    using UnitOfWorkFactory = Solribex.Domain.Application.UnitOfWorkFactory;
    using CadastrarTipoProduto = Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.CadastrarTipoProduto;
    using CadastrarTipoProdutoComIdentidade = Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.CadastrarTipoProdutoComIdentidade;

    internal sealed class CasoUsoCadastrarTipoProduto :
        CommandHandler<CadastrarTipoProduto>,
        CommandHandler<CadastrarTipoProdutoComIdentidade>
    {
        private readonly RepositorioTipoProduto repositorioTipoProduto;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        /// <summary>
        /// Holds the request's name already wrapped as NomeEntidade. Each entry point converts the
        /// name once and shares it between the name check and the construction of the aggregate.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                this.Nome = new NomeEntidade(nome);
            }
        }

        public CasoUsoCadastrarTipoProduto(RepositorioTipoProduto repositorioTipoProduto, RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoProduto = repositorioTipoProduto;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        /// Path where the repository supplies the identity. The name check comes first, so a
        /// rejected request never calls CriarNovaIdentidade.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoProduto request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = await repositorioTipoProduto.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Path where the caller supplies the identity.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoProdutoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            // Name conflicts are checked before identity conflicts. A request that fails both
            // checks gets only NomeTipoProdutoJaExiste.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeTipoProduto(request.Identidade);
            var identidadeEncontrada = await repositorioTipoProduto.Existe(identidade, cancellationToken).NoSync();

            // The conflict event carries both the requested identity and the requested category.
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeTipoProdutoJaExiste(request.Identidade, request.IdentidadeCategoria));

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when the name is free and a one-event result when the name is taken. That
        /// is why callers test for null rather than for an empty sequence.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioTipoProduto.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoProdutoJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// CadastrarTipoProdutoComIdentidade is also passed here, so it must be convertible to
        /// CadastrarTipoProduto. Only IdentidadeCategoria is read from the request, because the
        /// identity and the name arrive already resolved.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoProduto identidade, Atributos atributos, CadastrarTipoProduto request, CancellationToken cancellationToken)
        {
            // The returned event reads the identity, category and name back from this constructed
            // aggregate rather than from the request.
            var tipoProduto = new TipoProduto(identidade, new IdentidadeCategoriaProduto(request.IdentidadeCategoria), atributos.Nome);

            // Adicionar runs after Begin, and Commit is reached only if Adicionar completes
            // without throwing.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoProduto.Adicionar(tipoProduto, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoProdutoCadastrado(tipoProduto.Identidade.Valor, tipoProduto.CategoriaProduto.Valor, tipoProduto.Nome.Valor));
        }
    }
}
