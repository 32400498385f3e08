/*
 * Splits a combined service-order edit into a rename command and a short-name command. It sends
 * them through the bus in that order and returns the events of both as one list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.OrdensServico
{
    internal sealed class CasoUsoAlterarOrdemServico : CommandHandler<AlterarOrdemServico>
    {
        private readonly Bus bus;

        public CasoUsoAlterarOrdemServico(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarOrdemServico request, 
            CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            eventos.AddRange(await bus.Send(new AlterarNomeOrdemServico(request.Identidade, request.NovoNome), cancellationToken).NoSync());

            // The results of the first send are not inspected. The short-name command is sent even
            // if the rename reported a missing order or a duplicate name.
            eventos.AddRange(await bus.Send(new AlterarNomeCurtoOrdemServico(request.Identidade, request.NovoNomeCurto), cancellationToken).NoSync());

            return eventos;
        }
    }
}
