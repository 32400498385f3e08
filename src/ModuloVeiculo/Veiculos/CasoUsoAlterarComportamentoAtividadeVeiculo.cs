/*
 * Handles the command that changes how a vehicle enters and leaves a stop: the time to enter, the
 * time to leave, and the minimum speed tied to entering. It restores the vehicle, turns each
 * optional number into a Second or KilometrePerHour value, and passes all three to the aggregate
 * in one call. Persistence happens inside a unit of work only when the aggregate reports a real
 * change, and the returned event echoes the requested values.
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
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoAlterarComportamentoAtividadeVeiculo : CommandHandler<AlterarComportamentoAtividadeVeiculo>
    {
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarComportamentoAtividadeVeiculo(RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarComportamentoAtividadeVeiculo request, CancellationToken cancellationToken)
        {
            var veiculo = await repositorioVeiculo.Restaurar(new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();
            // No vehicle for the identity produces a VeiculoNaoEncontrado event, and nothing is
            // converted or saved.
            if (veiculo == null) return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));
            // Each field is optional on its own; a null stays null, while a value such as 30
            // becomes Second 30.
            Second? tempoEntraParadaVeiculo = request.NovoTempoEntrarParada == null ? (Second?)null : new Second(request.NovoTempoEntrarParada.Value);
            Second? tempoSairParadaVeiculo = request.NovoTempoSairParada == null ? (Second?)null : new Second(request.NovoTempoSairParada.Value);
            // The speed is taken in kilometres per hour, so a request value of 5 becomes
            // KilometrePerHour 5.
            KilometrePerHour? velocidadeMinimaParaEntrarParadaVeiculo = request.NovaVelocidadeMinimaEntrarParada == null ? (KilometrePerHour?)null : new KilometrePerHour(request.NovaVelocidadeMinimaEntrarParada.Value);
            var eventos = veiculo.DefinirComportamentoAtividade(tempoEntraParadaVeiculo, tempoSairParadaVeiculo, velocidadeMinimaParaEntrarParadaVeiculo);
            // A NenhumaAlteracaoFoiRealizada event from the aggregate means the request matched
            // the current state, so the handler stops before touching storage.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // The unit of work must be begun before its Context is handed to Salvar, and it is
                // committed only after the save completes.
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Salvar(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event reports the request's raw numbers, nulls included, in the same order as
            // the request fields.
            return Resultado.Evento(new ComportamentoAtividadeVeiculoAlterado(request.Identidade, request.NovoTempoEntrarParada, request.NovoTempoSairParada, request.NovaVelocidadeMinimaEntrarParada));
        }
    }
}
