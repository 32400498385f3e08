/*
 * Applies a full vehicle edit by sending five separate commands over the bus and collecting every
 * event they return into one list. The rename goes first and acts as the existence check. Each
 * later command is handled on its own, so earlier changes are not undone if a later one fails.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Extensions;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal class CasoUsoAlterarVeiculo : CommandHandler<AlterarVeiculo>
    {
        private readonly Bus bus;

        public CasoUsoAlterarVeiculo(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarVeiculo request, CancellationToken cancellationToken)
        {
            // The list gathers the events from every dispatched command, in the order the commands
            // were sent.
            var eventos = new List<EventMessage>();


            eventos.AddRange(await bus.Send(
                new AlterarNomeVeiculo(request.Identidade, request.Nome), cancellationToken).NoSync());

            // Only an unknown vehicle stops the sequence; other outcomes of the rename, such as a
            // duplicate name, are kept and the remaining commands still run.
            var veiculoNaoEncontrado = eventos.FirstOfTypeOrDefault<VeiculoNaoEncontrado>();

            if (veiculoNaoEncontrado is not null)
                return eventos;

            eventos.AddRange(await bus.Send(
                new AlterarCaracteristicasVeiculo(request.Identidade, request.Potencia, request.Largura), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(
                new AlterarComportamentoTelemetriaVeiculo(request.Identidade, request.IntervaloEnvioTelemetria, request.IntervaloRegistroTelemetria), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(
                new AlterarComportamentoAtividadeVeiculo(
                    request.Identidade,
                    request.TempoEntrarParada, request.TempoSairParada, request.VelocidadeMinimaParaEntrarParada), cancellationToken).NoSync());

            // A null FrenteTrabalho is forwarded unchanged, and the front handler passes it to the
            // vehicle.
            eventos.AddRange(await bus.Send(
                new AlterarFrenteTrabalhoVeiculo(request.Identidade, request.FrenteTrabalho), cancellationToken).NoSync());

            // The caller gets all events, including failures from individual steps, so it has to
            // inspect them to judge success.
            return eventos;
        }
    }
}
