/*
 * Registers a vehicle and then applies its work front, characteristics, telemetry settings and
 * activity settings by sending one command per step over the bus. Every event from every step is
 * collected and returned together. The follow-up steps run only when registration produces a
 * VeiculoCadastrado, and they use the identity carried by that event.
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
    internal class CasoUsoCadastrarVeiculoCompleto : CommandHandler<CadastrarVeiculoCompleto>
    {
        private readonly Bus bus;

        public CasoUsoCadastrarVeiculoCompleto(Bus bus)
        {
            this.bus = bus;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarVeiculoCompleto request, CancellationToken cancellationToken)
        {
            // Events accumulate in dispatch order, and earlier results are kept whatever later
            // steps return.
            var eventos = new List<EventMessage>();

            eventos.AddRange(await bus.Send(
                new CadastrarVeiculo(request.Nome, request.Empresa, request.Frota), cancellationToken).NoSync());

            // Any registration failure, such as a taken name or an unknown company or fleet,
            // leaves no VeiculoCadastrado and ends the flow with only those events.
            var veiculoCadastrado = eventos.FirstOfTypeOrDefault<VeiculoCadastrado>();
            if (veiculoCadastrado is null)
                return eventos;

            // The generated identity is known only through the registration event, which is why
            // the later commands read it from there.
            eventos.AddRange(await bus.Send(
                new AlterarFrenteTrabalhoVeiculo(veiculoCadastrado.Identidade, request.FrenteTrabalho), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(
                new AlterarCaracteristicasVeiculo(veiculoCadastrado.Identidade, request.Potencia, request.Largura), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(
                new AlterarComportamentoTelemetriaVeiculo(veiculoCadastrado.Identidade, request.IntervaloEnvioTelemetria, request.IntervaloRegistroTelemetria), cancellationToken).NoSync());

            eventos.AddRange(await bus.Send(
                new AlterarComportamentoAtividadeVeiculo(veiculoCadastrado.Identidade, request.TempoEntrarParada, request.TempoSairParada, request.VelocidadeMinimaParaEntrarParada), cancellationToken).NoSync());

            // A vehicle can end up registered even when some later step reported a problem, so
            // callers should inspect each event.
            return eventos;
        }
    }
}
