/*
 * Handles a combined edit of an operation. It is split into a rename command and a recommendation
 * command, each sent through the bus in that order. The events from both sends are concatenated
 * into one result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;

sealed class CasoUsoAlterarOperacao : CommandHandler<AlterarOperacao>
{
    readonly Bus bus;

    public CasoUsoAlterarOperacao(Bus bus)
    {
        this.bus = bus;
    }
    
    public async Task<IEnumerable<EventMessage>> Handle(AlterarOperacao request, CancellationToken cancellationToken)
    {
        var eventos = new List<EventMessage>();

        // The second command is sent whatever the first one returned. A not-found or
        // duplicate-name event from the rename does not stop the recommendation change, and the
        // result lists both outcomes in send order.
        eventos.AddRange(await bus.Send(new AlterarNomeOperacao(request.Identidade, request.NovoNome), cancellationToken).NoSync());
        eventos.AddRange(await bus.Send(new AlterarRecomendacaoOperacao(request.Identidade, request.NovoRisco, request.NovaPrevencao), cancellationToken).NoSync());

        return eventos;
    }
}
