/*
 * Handles AlterarProduto by splitting it into AlterarNomeProduto and AlterarUnidadeProduto, sent
 * one after the other through the bus. It returns the events of both sends, in that order.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Produtos
{
    internal sealed class CasoUsoAlterarProduto : CommandHandler<AlterarProduto>
    {
        private readonly Bus bus;

        public CasoUsoAlterarProduto(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarProduto request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            eventos.AddRange(await bus.Send(new AlterarNomeProduto(request.Identidade, request.NovoNome), cancellationToken).NoSync());

            // The unit command is sent whatever the name command returned, so ProdutoNaoEncontrado
            // or NomeProdutoJaExiste from the first send does not stop the second.
            eventos.AddRange(await bus.Send(new AlterarUnidadeProduto(request.Identidade, request.NovaUnidade), cancellationToken).NoSync());

            return eventos;
        }
    }
}
