/*
 * Handles the command that changes a vehicle's power and width. It restores the vehicle by
 * identity, turns the optional raw numbers into Horsepower and Metre values, and lets the
 * aggregate decide whether anything actually changed. The vehicle is saved inside a unit of work
 * only when a change happened, and the result is a not-found event, no events, or an event
 * describing the change.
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
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Power;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoAlterarCaracteristicasVeiculo : CommandHandler<AlterarCaracteristicasVeiculo>
    {
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarCaracteristicasVeiculo(RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarCaracteristicasVeiculo request, CancellationToken cancellationToken)
        {
            var veiculo = await repositorioVeiculo.Restaurar(new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();
            // A missing vehicle is reported as a VeiculoNaoEncontrado event rather than an
            // exception, and nothing is written.
            if (veiculo == null) return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));
            // A null request value stays null instead of becoming zero; for example NovaLargura
            // 2.5 becomes Metre 2.5.
            Metre? larguraVeiculo = request.NovaLargura == null ? (Metre?)null : new Metre(request.NovaLargura.Value);
            Horsepower? potenciaVeiculo = request.NovaPotencia == null ? (Horsepower?)null : new Horsepower(request.NovaPotencia.Value);
            // Power is passed before width, the reverse of the order in which the locals are
            // built.
            var eventos = veiculo.DefinirCaracteristicas(potenciaVeiculo, larguraVeiculo);
            // When the aggregate reports no change, no unit of work is opened and no events are
            // returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin is awaited before Salvar uses the unit's Context, and Commit runs inside
                // the using block so it happens before disposal.
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Salvar(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event carries the raw request values, nulls included, not the converted ones.
            return Resultado.Evento(new CaracteristicasVeiculoAlterado(request.Identidade, request.NovaPotencia, request.NovaLargura));
        }
    }
}
