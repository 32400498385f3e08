/*
 * Splits a combined recipe-mission update into three separate commands, for dosage, total product
 * and controller number, and sends them over the bus one after another. The events from all three
 * are concatenated in that order into one result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.ReceitasMissao
{
    /// <summary>
    /// Needs only the bus, and does no loading or saving of its own.
    /// </summary>
    internal sealed class CasoUsoAlterarReceitaMissao : CommandHandler<AlterarReceitaMissao>
    {
        private readonly Bus bus;

        public CasoUsoAlterarReceitaMissao(Bus bus)
        {
            this.bus = bus;
        }

        /// <summary>
        /// Each send is awaited before the next begins, so the order is fixed. If a later send
        /// throws, changes already made by earlier ones stay in place. Sub-commands that change
        /// nothing add no events, so the returned list may be empty.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(AlterarReceitaMissao request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();
            eventos.AddRange(await bus.Send(new AlterarDosagemHectareReceitaMissao(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovaDosagemHectare), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarTotalProdutoReceitaMissao(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoTotalProduto), cancellationToken).NoSync());
            eventos.AddRange(await bus.Send(new AlterarNumeroControladorReceitaMissao(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoNumeroControlador), cancellationToken).NoSync());
            return eventos;
        }
    }
}
