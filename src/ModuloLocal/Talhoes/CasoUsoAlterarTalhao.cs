/*
 * Splits a combined AlterarTalhao command into three commands sent through the bus in a fixed
 * order, name, then area, then contour, and concatenates the events each one returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes
{
    internal sealed class CasoUsoAlterarTalhao : CommandHandler<AlterarTalhao>
    {
        private readonly Bus bus;

        public CasoUsoAlterarTalhao(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarTalhao request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            // Each Send is awaited before the next one starts. Events returned by one step,
            // including failure events, do not stop the later steps; the steps' events are only
            // collected.
            eventos.AddRange(await this.bus.Send(new AlterarNomeTalhao(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await this.bus.Send(new AlterarAreaTalhao(request.Identidade, request.NovaArea), cancellationToken).NoSync());
            eventos.AddRange(await this.bus.Send(new AlterarContornoTalhao(request.Identidade, request.NovoContorno?.ToArray()), cancellationToken).NoSync());

            return eventos;
        }
    }
}
