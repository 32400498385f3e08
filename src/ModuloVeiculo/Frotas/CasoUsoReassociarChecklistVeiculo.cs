/*
 * Points a fleet at a different vehicle checklist, or at none. The handler restores the fleet,
 * checks that the checklist exists when one is given, asks the fleet aggregate to reassociate it,
 * and saves the fleet inside a unit of work. Each failure returns its own event. A reassociation
 * that changes nothing returns no event and skips the write.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Frotas
{
    internal sealed class CasoUsoReassociarChecklistVeiculo : CommandHandler<ReassociarChecklistVeiculo>
    {
        #region Dependencies

        private readonly RepositorioFrota repositorioFrota;
        private readonly RepositorioChecklistVeiculo repositorioChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        #endregion

        public CasoUsoReassociarChecklistVeiculo(RepositorioFrota repositorioFrota,
                                  RepositorioChecklistVeiculo repositorioChecklistVeiculo,
                                  UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrota = repositorioFrota;
            this.repositorioChecklistVeiculo = repositorioChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarChecklistVeiculo request, CancellationToken cancellationToken)
        {
            var frota = await repositorioFrota.Restaurar(new IdentidadeFrota(request.Identidade), cancellationToken).NoSync();

            if (frota is null)
                return Resultado.Evento(new FrotaNaoEncontrada(request.Identidade));

            // This stays null when the request carries no checklist, and null is then what the
            // aggregate receives.
            IdentidadeChecklistVeiculo identidadeChecklistVeiculo = null;

            // The existence check runs only for a given checklist, so clearing the association
            // needs no checklist lookup.
            if (request.NovoChecklistVeiculo.HasValue)
            {
                identidadeChecklistVeiculo = new IdentidadeChecklistVeiculo(request.NovoChecklistVeiculo.Value);

                bool checklistVeiculoFoiEncontrado = await repositorioChecklistVeiculo.Existe(identidadeChecklistVeiculo, cancellationToken).NoSync();

                // The not-found event carries the raw requested value, and the fleet has not been
                // modified at this point.
                if (!checklistVeiculoFoiEncontrado)
                    return Resultado.Evento(new ChecklistVeiculoNaoEncontrado(request.NovoChecklistVeiculo.Value));
            }

            var eventos = frota.ReassociarChecklist(identidadeChecklistVeiculo);

            // If the aggregate's events include the no-change marker, the command ends here
            // without opening a unit of work or returning any event.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin must come before the save, and Commit runs before the unit of work is disposed
            // at the end of the block.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioFrota.Salvar(frota, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event repeats the request's nullable value rather than the aggregate's
            // own events, so a cleared association is reported with no checklist.
            return Resultado.Evento(new ChecklistVeiculoReassociado(request.Identidade,
                                                                     request.NovoChecklistVeiculo));
        }
    }
}
