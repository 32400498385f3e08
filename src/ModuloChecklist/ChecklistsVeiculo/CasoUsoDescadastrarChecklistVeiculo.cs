/*
 * Removes a vehicle checklist only when no references to it remain. It loads the aggregate, asks
 * the bus for the sum of references to its identity, and deletes it inside a unit of work when
 * that sum is zero. Not finding the checklist, or finding references, returns a refusal event
 * without writing anything.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Infrastructure.DependencyInversion.Extensions;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsVeiculo
{
    internal sealed class CasoUsoDescadastrarChecklistVeiculo :
        CommandHandler<DescadastrarChecklistVeiculo>
    {
        private readonly Bus bus;
        private readonly RepositorioChecklistVeiculo repositorioChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarChecklistVeiculo(Bus bus, RepositorioChecklistVeiculo repositorioChecklistVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioChecklistVeiculo = repositorioChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarChecklistVeiculo request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeChecklistVeiculo(request.Identidade);

            ChecklistVeiculo checklistVeiculo = await this.repositorioChecklistVeiculo.Restaurar(identidade, cancellationToken).NoSync();
            // A missing checklist is reported before any reference query goes out on the bus.
            if (checklistVeiculo == null)
                return Resultado.Evento(new ChecklistVeiculoNaoEncontrado(request.Identidade));

            SomaReferenciasChecklistVeiculo referenciasChecklistVeiculo = await CalcularReferenciasChecklistVeiculo(identidade, cancellationToken).NoSync();
            // Any total above zero refuses removal. For example, a total of 2 returns the
            // not-allowed event, while 0 continues to the delete.
            if (referenciasChecklistVeiculo.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarChecklistVeiculoComSubordinados(identidade.Valor));
            }

            // The delete runs in a unit of work opened only after both checks have passed.
            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioChecklistVeiculo.Remover(checklistVeiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new ChecklistVeiculoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Sends the reference-sum query through the bus. Only the Total of the reply is used by
        /// the caller.
        /// </summary>
        private Task<SomaReferenciasChecklistVeiculo> CalcularReferenciasChecklistVeiculo(IdentidadeChecklistVeiculo identidade, CancellationToken cancellationToken)
        {
            return this.bus.Send(new ObterSomaReferenciasChecklistVeiculo(identidade.Valor), cancellationToken);
        }
    }
}
