/*
 * Registers a new product from either of two commands: one that lets the repository generate the
 * identity and one that carries its own. Both build the name and unit values and reject a name
 * already in use. They then share a private Handle that builds the aggregate with its product
 * type, adds it in a unit of work and returns a registration event. The path with a supplied
 * identity also refuses an identity that already exists.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloUsuario;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Produtos
{
    internal sealed class CasoUsoCadastrarProduto : CommandHandler<CadastrarProduto>, CommandHandler<CadastrarProdutoComIdentidade>
    {
        private readonly RepositorioProduto repositorioProduto;
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarProduto(RepositorioProduto repositorioProduto, RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioProduto = repositorioProduto;
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarProduto request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.Unidade);
            // A null from PreValidacao means the name is free; any other value is the event list
            // to return as is.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            // The repository is asked for a new identity only once validation has passed.
            var identidade = await repositorioProduto.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarProdutoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.Unidade);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeProduto(request.Identidade);
            // This check follows the name check, so a duplicate name is reported ahead of a
            // duplicate identity.
            var identidadeEncontrada = await repositorioProduto.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeProdutoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioProduto.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeProdutoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeProduto identidade, Atributos atributos, CadastrarProduto request, CancellationToken cancellationToken)
        {
            // The product type identity is wrapped from request.IdentidadeTipo only here, after
            // both checks; the with-identity command reaches this method as a CadastrarProduto.
            var produto = new Produto(
                identidade,
                new IdentidadeTipoProduto(request.IdentidadeTipo),
                atributos.Nome,
                atributos.Unidade
            );

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioProduto.Adicionar(produto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // All four event values are read back from the created aggregate, so they reflect the
            // wrapped name, type and unit rather than the raw request strings.
            return Resultado.Evento(new ProdutoCadastrado(produto.Identidade.Valor, produto.TipoProduto.Valor, produto.Nome.Valor, produto.Unidade.Valor));
        }

        /// <summary>
        /// Wraps name and unit once at the start of each public handler, so both value objects are
        /// built before any repository call and the same instances go into validation and creation.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly UnidadeProduto Unidade;

            public Atributos(string nome, string unidade)
            {
                Nome = new NomeEntidade(nome);
                Unidade = new UnidadeProduto(unidade);
            }
        }
    }
}
