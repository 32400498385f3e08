/*
 * Changes a strategic contract's name, dates and status in one request by sending three separate
 * commands over the bus, one after another, and returning all the events they produce as a single
 * list. The same identity pair from the request goes to each command, and the outcome of each part
 * comes back only as the events its send returns.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos
{
    internal sealed class CasoUsoAlterarContratoEstrategico : CommandHandler<AlterarContratoEstrategico>
    {
        private readonly Bus bus;

        public CasoUsoAlterarContratoEstrategico(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarContratoEstrategico request, CancellationToken cancellationToken)
        {
            // Events are collected in send order: name first, then dates, then status.
            var eventos = new List<EventMessage>();

            eventos.AddRange(
                    await bus.Send(
                        new AlterarNomeContratoEstrategico(
                            request.IdentidadePlanejamento,
                            request.IdentidadeTipoAtividade,
                            request.NovoNome),
                        cancellationToken).NoSync());

            // Each send is awaited before the next one starts. An event reporting a rejection in
            // an earlier step does not stop the later steps, so the list can hold rejections and
            // changes side by side.
            eventos.AddRange(
                    await bus.Send(
                        new AlterarDatasContratoEstrategico(
                            request.IdentidadePlanejamento,
                            request.IdentidadeTipoAtividade,
                            request.DataInicio,
                            request.DataFim),
                        cancellationToken).NoSync());

            eventos.AddRange(
                    await bus.Send(
                        new AlterarStatusContratoEstrategico(
                            request.IdentidadePlanejamento,
                            request.IdentidadeTipoAtividade,
                            request.Status),
                        cancellationToken).NoSync());
            return eventos;
        }
    }
}
