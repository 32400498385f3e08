/*
 * Unregisters a checklist item for implements, refusing when other records still refer to it. The
 * handler restores the item, sends an ObterSomaReferenciasItemChecklistImplemento query over the
 * bus for a reference total, and removes the item inside a unit of work only when that total is
 * zero. The not-found and still-referenced cases each return one event and leave storage
 * unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistImplemento
{
    internal sealed class CasoUsoDescadastrarItemChecklistImplemento : CommandHandler<DescadastrarItemChecklistImplemento>
    {
        /// <summary>
        /// Used only to send the reference-count query. Removal itself goes through the repository.
        /// </summary>
        readonly Bus bus;

        readonly RepositorioItemChecklistImplemento repositorioItemChecklistImplemento;

        readonly UnitOfWorkFactory                  unitOfWorkFactory;

        public CasoUsoDescadastrarItemChecklistImplemento(
            Bus bus, RepositorioItemChecklistImplemento repositorioItemChecklistImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus                                = bus;
            this.repositorioItemChecklistImplemento = repositorioItemChecklistImplemento;
            this.unitOfWorkFactory                  = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarItemChecklistImplemento request, CancellationToken cancellationToken)
        {
            // Built once and reused for the lookup, the reference query and the blocking event.
            var identidade = new IdentidadeItemChecklistImplemento(request.Identidade);

            ItemChecklistImplemento itemChecklistImplemento = await repositorioItemChecklistImplemento.Restaurar(identidade, cancellationToken).NoSync();

            if (itemChecklistImplemento == null)
                return Resultado.Evento(new ItemChecklistImplementoNaoEncontrado(request.Identidade));

            // The item is restored first, so a missing item is reported as not found before any
            // reference query is sent.
            SomaReferenciasItemChecklistImplemento referenciasItemChecklistImplemento = await CalcularReferenciasItemChecklistImplemento(identidade, cancellationToken).NoSync();

            // Only Total is consulted. For example, a total of 2 blocks removal with
            // NaoPermitidoDescadastrarItemChecklistImplementoComSubordinados, while 0 lets it go
            // on.
            if (referenciasItemChecklistImplemento.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarItemChecklistImplementoComSubordinados(identidade.Valor));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin must come before Remover, because the repository works through
                // unitOfWork.Context.
                await unitOfWork.Begin().NoSync();
                await repositorioItemChecklistImplemento.Remover(itemChecklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new ItemChecklistImplementoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// The total comes from whatever handles this query on the bus. This class relies only on
        /// its Total property.
        /// </summary>
        Task<SomaReferenciasItemChecklistImplemento> CalcularReferenciasItemChecklistImplemento(IdentidadeItemChecklistImplemento identidade, CancellationToken cancellationToken)
            => bus.Send(new ObterSomaReferenciasItemChecklistImplemento(identidade.Valor), cancellationToken);
    }
}
