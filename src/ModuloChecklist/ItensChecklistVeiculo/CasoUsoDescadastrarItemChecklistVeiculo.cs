/*
 * Unregisters a vehicle checklist item. It restores the item, asks the bus for the sum of
 * references to it, and removes it inside a unit of work only when nothing refers to it. Missing
 * items and referenced items are reported as events and leave storage unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Solribex.Domain.Application;
using Solribex.Domain.Model;

using Solribex.Dominio.Aplicacao;

using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistVeiculo;

using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistVeiculo
{
    internal sealed class CasoUsoDescadastrarItemChecklistVeiculo : CommandHandler<DescadastrarItemChecklistVeiculo>
    {
        private readonly Bus bus;
        private readonly RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarItemChecklistVeiculo(Bus bus,
                                           RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo,
                                           UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioItemChecklistVeiculo = repositorioItemChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarItemChecklistVeiculo request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeItemChecklistVeiculo(request.Identidade);

            // Restaurar returns null for an unknown identity, and the handler then returns the
            // not-found event before any reference query is sent.
            var itemChecklistVeiculo = await repositorioItemChecklistVeiculo.Restaurar(identidade, cancellationToken).NoSync();

            if (itemChecklistVeiculo == null)
                return Resultado.Evento(
                    new ItemChecklistVeiculoNaoEncontrado(request.Identidade));

            // The count comes from a query sent over the bus, not from the item repository.
            var referenciasItemChecklistVeiculo = await CalcularReferenciasItemChecklistVeiculo(identidade, cancellationToken).NoSync();

            // Any positive total blocks removal. A total of 0 lets removal proceed, while a total
            // of 3 returns the not-allowed event and nothing is removed.
            if (referenciasItemChecklistVeiculo.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarItemChecklistVeiculoComSubordinados(identidade.Valor));

            // Remover runs inside the unit of work and Commit comes last, so an exception from
            // Begin or Remover skips Commit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioItemChecklistVeiculo.Remover(itemChecklistVeiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new ItemChecklistVeiculoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Returns the bus task directly without awaiting it; the caller awaits it and reads Total
        /// from the result.
        /// </summary>
        private Task<SomaReferenciasItemChecklistVeiculo> CalcularReferenciasItemChecklistVeiculo(IdentidadeItemChecklistVeiculo identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasItemChecklistVeiculo(identidade.Valor), cancellationToken);
        }
    }
}
