/*
 * Splits a combined block update into three commands, for name, area and contour. It sends each
 * through the bus in that order and returns all their events joined in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Blocos
{
    internal sealed class CasoUsoAlterarBloco
        : CommandHandler<AlterarBloco>
    {
        private readonly Bus bus;

        public CasoUsoAlterarBloco(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarBloco request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            // Each send is awaited before the next one. The results are appended whatever the
            // earlier sends returned, so a failure event from one command does not stop the
            // others.
            eventos.AddRange(await this.bus.Send(new AlterarNomeBloco(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await this.bus.Send(new AlterarAreaBloco(request.Identidade, request.NovaArea), cancellationToken).NoSync());
            // A null NovoContorno stays null; otherwise the sequence is copied into an array.
            eventos.AddRange(await this.bus.Send(new AlterarContornoBloco(request.Identidade, request.NovoContorno?.ToArray()), cancellationToken).NoSync());

            return eventos;
        }
    }
}
