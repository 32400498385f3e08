/*
 * Applies a full receita change by sending three narrower commands through the bus, in the order
 * dosage, product total, controller number, and concatenating whatever events each returns. Each
 * send is awaited before the next begins, so the commands run one at a time. If one throws, later
 * ones are not sent, and this handler reverts nothing that earlier ones persisted.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;




namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ReceitasContratoOperacional {
    internal sealed class CasoUsoAlterarReceitaContratoOperacional : CommandHandler<AlterarReceitaContratoOperacional> {
        private readonly Bus bus;

        public CasoUsoAlterarReceitaContratoOperacional(Bus bus) {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarReceitaContratoOperacional request, CancellationToken cancellationToken) {
            // Collects events from all three commands in send order.
            var eventos = new List<EventMessage>();

            // All three commands reuse the same three identifiers from the request. Only the
            // changed value differs between them.
            eventos.AddRange(await bus.Send(new AlterarDosagemHectareReceitaContratoOperacional(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NovaDosagemHectare), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(new AlterarTotalProdutoReceitaContratoOperacional(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NovoTotalProduto), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(new AlterarNumeroControladorReceitaContratoOperacional(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NovoNumeroControlador), cancellationToken).NoSync());

            // An empty list means none of the three commands produced an event.
            return eventos;
        }
    }
}
