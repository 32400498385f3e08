/*
 * Removes a product by identity when no other records refer to it. It loads the product, queries a
 * reference count over the bus, and removes it in a unit of work only when the count is zero. Not
 * found and still-referenced are reported as returned events.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Produtos
{
    internal sealed class CasoUsoDescadastrarProduto : CommandHandler<DescadastrarProduto>
    {
        private readonly Bus bus;
        private readonly RepositorioProduto repositorioProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarProduto(Bus bus, RepositorioProduto repositorioProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioProduto = repositorioProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarProduto request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeProduto(request.Identidade);
            var produto = await repositorioProduto.Restaurar(identidade, cancellationToken).NoSync();
            // Restaurar returning null ends the command before the reference query is sent.
            if (produto == null)
                return Resultado.Evento(new ProdutoNaoEncontrado(request.Identidade));

            var referenciasProduto = await CalcularReferenciasProduto(identidade, cancellationToken).NoSync();
            // Total must be exactly zero to continue; with a Total of 1 or more the refusal event
            // is returned and nothing is removed.
            if (referenciasProduto.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarProdutoComSubordinados(request.Identidade));

            // Remover runs inside the unit of work that Begin opened, and Commit follows only if
            // it returns without throwing.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioProduto.Remover(produto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new ProdutoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Passes the bus task through unawaited; the awaiting caller gets the
        /// SomaReferenciasProduto answer for this product's Valor.
        /// </summary>
        private Task<SomaReferenciasProduto> CalcularReferenciasProduto(IdentidadeProduto identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasProduto(identidade.Valor), cancellationToken);
        }
    }
}
