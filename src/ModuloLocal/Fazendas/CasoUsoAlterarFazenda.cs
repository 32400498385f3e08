/*
 * Handles a composite farm-update command by splitting it into four single-field commands for
 * name, area, contour and company. Each one is sent on the bus in a fixed order, and all resulting
 * events are collected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

// ReSharper disable ConvertIfStatementToNullCoalescingAssignment

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas
{
    internal sealed class CasoUsoAlterarFazenda :
        CommandHandler<AlterarFazenda>
    {
        private readonly Bus bus;

        /// <summary>
        /// The bus routes each sub-command to its own handler.
        /// </summary>
        public CasoUsoAlterarFazenda(Bus bus) => this.bus = bus;

        public async Task<IEnumerable<EventMessage>> Handle(AlterarFazenda request, CancellationToken cancellationToken)
        {
            // Events are accumulated in send order, so callers see name results first and company
            // results last.
            var eventos = new List<EventMessage>();

            // Each sub-handler runs on its own. The area and contour handlers commit separate
            // units of work, so an earlier change stays saved if a later send fails. A missing
            // farm can yield one not-found event per such handler.
            eventos.AddRange(await bus.Send(new AlterarNomeFazenda(request.Identidade, request.NovoNome), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(new AlterarAreaFazenda(request.Identidade, request.NovaArea), cancellationToken).NoSync());

            // ToArray copies the contour points, or keeps null so the contour handler receives an
            // absent contour.
            eventos.AddRange(await bus.Send(new AlterarContornoFazenda(request.Identidade, request.NovoContorno?.ToArray()), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(new ReassociarEmpresaFazenda(request.Identidade, request.NovaEmpresa), cancellationToken).NoSync());

            return eventos;
        }
    }
}
