/*
 * Registers a new ProdutoAplicacao under an existing operation configuration. Handle builds the
 * request's value objects once in Atributos and runs PreValidacao for a duplicate name. It then
 * checks that the configuration exists, obtains a fresh identity from the repository and hands off
 * to the private Handle overload. That overload builds the aggregate, adds it inside a unit of
 * work and reports ProdutoAplicacaoCadastrado. Each failed check returns its event at once and
 * writes nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ProdutosAplicacao
{
    [Injectable(typeof(CommandHandler<CadastrarProdutoAplicacao>))]
    internal sealed class CasoUsoCadastrarProdutoAplicacao : CommandHandler<CadastrarProdutoAplicacao>
    {
        private readonly RepositorioProdutoAplicacao repositorioProdutoAplicacao;
        private readonly RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoCadastrarProdutoAplicacao(RepositorioProdutoAplicacao repositorioProdutoAplicacao, RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioProdutoAplicacao = repositorioProdutoAplicacao;
            this.repositorioConfiguracaoOperacao = repositorioConfiguracaoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarProdutoAplicacao request, CancellationToken cancellationToken)
        {
            Atributos atributos = new Atributos(request.Nome);
            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // A null from PreValidacao means no error. Any non-null list becomes the result of the
            // command.
            if (erros != null)
                return erros;
            var identidadeConfiguracaoOperacao = new IdentidadeConfiguracaoOperacao(request.IdentidadeConfiguracao);
            // The name check runs first. When the name is taken and the configuration is also
            // missing, only NomeProdutoAplicacaoJaExiste is reported.
            var configuracaoOperacaoFoiEncontrada = await repositorioConfiguracaoOperacao.Existe(identidadeConfiguracaoOperacao, cancellationToken).NoSync();
            if (!configuracaoOperacaoFoiEncontrada)
                return Resultado.Evento(new ConfiguracaoOperacaoNaoEncontrada(request.IdentidadeConfiguracao));

            // A new identity is requested only after both checks pass, so a rejected command never
            // calls CriarNovaIdentidade.
            IdentidadeProdutoAplicacao identidade = await repositorioProdutoAplicacao.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioProdutoAplicacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeProdutoAplicacaoJaExiste(atributos.Nome.Valor));
            return null;
        }

        /// <summary>
        /// Builds the aggregate from three inputs: the fresh identity, the configuration identity
        /// from the request and the already checked name. It then persists the aggregate with
        /// Adicionar. Commit is reached only if Adicionar completes.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeProdutoAplicacao identidade, CadastrarProdutoAplicacao request, Atributos atributos, CancellationToken cancellationToken)
        {
            var produtoAplicacao = new ProdutoAplicacao(identidade,
                new IdentidadeConfiguracaoOperacao(request.IdentidadeConfiguracao),
                atributos.Nome);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioProdutoAplicacao.Adicionar(produtoAplicacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event values are read back from the aggregate rather than from the request, so
            // they reflect what its constructor stored.
            return Resultado.Evento(new ProdutoAplicacaoCadastrado(produtoAplicacao.Identidade.Valor,
                produtoAplicacao.ConfiguracaoOperacao.Valor,
                produtoAplicacao.Nome.Valor));
        }
        /// <summary>
        /// Holds the values derived from the request so that the duplicate-name check and the
        /// aggregate construction use the same NomeEntidade.
        /// </summary>
        private readonly struct Atributos
        {
            public Atributos(string nome)
            {
                Nome = new NomeEntidade(nome);
            }
            public readonly NomeEntidade Nome;
        }
    }
}
