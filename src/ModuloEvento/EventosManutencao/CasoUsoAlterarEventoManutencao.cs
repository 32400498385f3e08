/*
 * Applies a combined edit to a maintenance event by sending three separate commands through the
 * bus, in this order: name, then default value, then unit of measure. The event messages each send
 * returns are concatenated into one list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao
{
    internal sealed class CasoUsoAlterarEventoManutencao : CommandHandler<AlterarEventoManutencao>
    {
        private readonly Bus _bus;

        public CasoUsoAlterarEventoManutencao(Bus bus)
        {
            _bus = bus;
        }

        /// <summary>
        /// Every send runs even when an earlier one returns a not-found or no-change result. An
        /// exception from any send stops the remaining sends.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(AlterarEventoManutencao request, CancellationToken cancellationToken)
        {
            var eventos = new List<EventMessage>();

            eventos.AddRange(await _bus.Send(new AlterarNomeEventoManutencao(request.Identidade, request.NovoNome), cancellationToken).NoSync());
            eventos.AddRange(await _bus.Send(new AlterarValorPadraoEventoManutencao(request.Identidade, request.ValorPadrao), cancellationToken).NoSync());
            eventos.AddRange(await _bus.Send(new AlterarUnidadeMedidaEventoManutencao(request.Identidade, request.NovoUnidadeMedida), cancellationToken).NoSync());

            return eventos;
        }
    }
}
