/*
 * Handles a combined edit by sending a rename command and then an aplicativo-change command
 * through the bus, and returns both result lists joined together. The two commands run as separate
 * steps: a rejection event from the rename does not stop the second command, and each step's
 * outcome stands on its own.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades
{
    internal sealed class CasoUsoAlterarAtividade
        : CommandHandler<AlterarAtividade>
    {
        private readonly Bus bus;

        public CasoUsoAlterarAtividade(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarAtividade request, CancellationToken cancellationToken)
        {
            // The list holds the rename events first, then the aplicativo events. An empty list
            // means neither step changed anything.
            var eventos = new List<EventMessage>();
            eventos.AddRange(
                await bus.Send(
                    new AlterarNomeAtividade(request.Identidade, request.NovoNome),
                    cancellationToken).NoSync());
            eventos.AddRange(
                await bus.Send(
                    new AlterarAplicativoAtividade(request.Identidade, request.NovoAplicativo),
                    cancellationToken).NoSync());

            return eventos;
        }
    }
}
