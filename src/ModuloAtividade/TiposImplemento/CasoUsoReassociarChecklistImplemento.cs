/*
 * Handles changing which ChecklistImplemento a TipoImplemento is associated with, where the
 * request's new checklist is optional. It restores the aggregate and checks that any supplied
 * checklist exists. It then lets the aggregate apply the change and saves it inside a unit of work
 * only when the aggregate reports an actual change. Failures and no-op requests come back as
 * events rather than exceptions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoReassociarChecklistImplemento : CommandHandler<ReassociarChecklistImplemento>
    {
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarChecklistImplemento(RepositorioTipoImplemento repositorioTipoImplemento,
                                                    RepositorioChecklistImplemento repositorioChecklistImplemento,
                                                    UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarChecklistImplemento request, CancellationToken cancellationToken)
        {
            TipoImplemento tipoImplemento = await repositorioTipoImplemento.Restaurar(new IdentidadeTipoImplemento(request.Identidade),
                                                                                      cancellationToken).NoSync();

            // A missing TipoImplemento ends the command before any checklist lookup.
            if (tipoImplemento == null)
                return Resultado.Evento(new TipoImplementoNaoEncontrado(request.Identidade));

            // Stays null when the request carries no value, and reaches ReassociarChecklist as
            // null without any existence query.
            IdentidadeChecklistImplemento identidadeChecklistImplemento = null;

            if (request.NovoChecklistImplemento.HasValue)
            {
                identidadeChecklistImplemento = new IdentidadeChecklistImplemento(request.NovoChecklistImplemento.Value);

                // Only a supplied checklist is looked up, and a missing one ends the command with
                // a not-found event before the aggregate is touched.
                bool checklistImplementoFoiEncontrado = await repositorioChecklistImplemento.Existe(identidadeChecklistImplemento,
                                                                                                        cancellationToken).NoSync();

                if (!checklistImplementoFoiEncontrado)
                    return Resultado.Evento(new ChecklistImplementoNaoEncontrado(request.NovoChecklistImplemento.Value));
            }

            // The aggregate decides whether anything changed, and a NenhumaAlteracaoFoiRealizada
            // event means nothing is saved and no events are returned.
            var eventos = tipoImplemento.ReassociarChecklist(identidadeChecklistImplemento);

            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Salvar persists the modified aggregate between Begin and Commit on the unit of
            // work's context.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoImplemento.Salvar(tipoImplemento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the request's nullable value, so a request without a checklist is
            // reported with null.
            return Resultado.Evento(new ChecklistImplementoReassociado(request.Identidade, request.NovoChecklistImplemento));
        }
    }
}
