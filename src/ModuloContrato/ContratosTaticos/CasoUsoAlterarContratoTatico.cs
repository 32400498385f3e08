/*
 * Applies a full ContratoTatico edit by sending three separate commands over the bus: one for the
 * name, one for the dates and one for the status. Each send is awaited before the next starts. The
 * events each send returns are concatenated in that order and returned as one result.
 */
using Solribex.Domain.Application.Messaging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos
{
    internal sealed class CasoUsoAlterarContratoTatico : CommandHandler<AlterarContratoTatico>
    {
        private readonly Bus bus;

        public CasoUsoAlterarContratoTatico(Bus bus) => this.bus = bus;

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarContratoTatico request,
            CancellationToken cancellationToken)
        {
            // No unit of work spans the three sends here; each send's events are appended before
            // the next command is issued.
            var eventos = new List<EventMessage>();

            eventos.AddRange(await this.bus
                .Send(new AlterarNomeContratoTatico(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.NovoNome), cancellationToken).NoSync());

            eventos.AddRange(await this.bus
                .Send(new AlterarDatasContratoTatico(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.DataInicio, request.DataFim), cancellationToken).NoSync());

            eventos.AddRange(await this.bus
                .Send(new AlterarStatusContratoTatico(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.Status), cancellationToken).NoSync());

            return eventos;
        }
    }
}
