/*
 * Deletes a product application by identity. It loads the aggregate, reports a not-found event
 * when the aggregate is absent, and otherwise removes it inside a unit of work. The returned event
 * combines the request's identity with the name read from the loaded aggregate, so the event
 * records which product was removed. No check is made here for sections or other records that may
 * refer to the product.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ProdutosAplicacao
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;

    internal sealed class CasoUsoDescadastrarProdutoAplicacao : CommandHandler<DescadastrarProdutoAplicacao>
    {
        private readonly Bus bus;
        private readonly RepositorioProdutoAplicacao repositorioProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarProdutoAplicacao(Bus bus, RepositorioProdutoAplicacao repositorioProdutoAplicacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioProdutoAplicacao = repositorioProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarProdutoAplicacao request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeProdutoAplicacao(request.Identidade);
            var produtoAplicacao = await repositorioProdutoAplicacao.Restaurar(identidade, cancellationToken).NoSync();
            // An unknown identity returns a not-found event before any unit of work is created.
            if (produtoAplicacao == null) return Resultado.Evento(new ProdutoAplicacaoNaoEncontrado(request.Identidade));
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // The removal runs against the unit of work's context, so it takes effect only
                // through the Commit that follows.
                await repositorioProdutoAplicacao.Remover(produtoAplicacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The name is taken from the aggregate restored before Remover, because the request
            // supplies only the identity.
            return Resultado.Evento(new ProdutoAplicacaoDescadastrado(request.Identidade, produtoAplicacao.Nome.Valor));
        }
    }
}
