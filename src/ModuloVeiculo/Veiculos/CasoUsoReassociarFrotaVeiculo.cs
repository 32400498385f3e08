/*
 * Moves a vehicle into another fleet. It restores the vehicle, confirms the target fleet exists,
 * lets the vehicle aggregate apply the change, and saves only if something changed. The save
 * happens in a unit of work begun before the repository write and committed after it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoReassociarFrotaVeiculo : CommandHandler<ReassociarFrotaVeiculo>
    {
        private readonly RepositorioFrota repositorioFrota;
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarFrotaVeiculo(
            RepositorioFrota repositorioFrota,
            RepositorioVeiculo repositorioVeiculo,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrota = repositorioFrota;
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarFrotaVeiculo request, CancellationToken cancellationToken)
        {
            var veiculo = await repositorioVeiculo.Restaurar(new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();

            // A missing vehicle is reported before the fleet is looked up, so at most one
            // not-found event is returned.
            if (veiculo == null)
                return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));

            var frota = new IdentidadeFrota(request.NovaFrota);

            // Only the fleet's existence matters here. RepositorioFrota is used for nothing else,
            // and the vehicle receives just the IdentidadeFrota.
            var frotaExiste = await repositorioFrota.Existe(frota, cancellationToken).NoSync();

            if (!frotaExiste)
                return Resultado.Evento(new FrotaNaoEncontrada(request.NovaFrota));

            var eventos = veiculo.ReassociarFrota(frota);

            // An unchanged fleet produces no event and no write. Otherwise the aggregate's own
            // event list is only inspected, never returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // If an exception occurs before Commit, the using block disposes the unit of work
            // without committing it.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Salvar(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new FrotaVeiculoReassociada(request.Identidade, request.NovaFrota));
        }
    }
}
