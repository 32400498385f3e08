/*
 * Handles the command that changes a vehicle's telemetry timing: how often telemetry is sent and
 * how often it is recorded. It restores the vehicle, converts both optional intervals into Second
 * values and hands them to the aggregate. Storage is written within a unit of work only when the
 * aggregate reports a change, and the outcome is a not-found event, no events, or a change event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoAlterarComportamentoTelemetriaVeiculo : CommandHandler<AlterarComportamentoTelemetriaVeiculo>
    {
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarComportamentoTelemetriaVeiculo(RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarComportamentoTelemetriaVeiculo request, CancellationToken cancellationToken)
        {
            var veiculo = await repositorioVeiculo.Restaurar(new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();
            // A missing vehicle ends the request here with a VeiculoNaoEncontrado event.
            if (veiculo == null) return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));
            // Each interval converts independently; a null means that interval is not given, while
            // 60 becomes Second 60.
            Second? intervaloEnvioTelemetriaVeiculo = request.NovoIntervaloEnvioTelemetriaVeiculo == null ? (Second?)null : new Second(request.NovoIntervaloEnvioTelemetriaVeiculo.Value);
            Second? intervaloRegistroTelemetriaVeiculo = request.NovoIntervaloRegistroTelemetriaVeiculo == null ? (Second?)null : new Second(request.NovoIntervaloRegistroTelemetriaVeiculo.Value);
            var eventos = veiculo.DefinirComportamentoTelemetria(intervaloEnvioTelemetriaVeiculo, intervaloRegistroTelemetriaVeiculo);
            // When nothing changed, the handler returns no events and skips the save entirely.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin completes before Salvar uses the Context, and Commit follows the save
                // within the same using block.
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Salvar(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // Carries the two raw intervals from the request, nulls included, rather than the
            // Second values.
            return Resultado.Evento(new ComportamentoTelemetriaVeiculoAlterado(request.Identidade, request.NovoIntervaloEnvioTelemetriaVeiculo, request.NovoIntervaloRegistroTelemetriaVeiculo));
        }
    }
}
