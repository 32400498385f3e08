/*
 * Counts references to checklist aggregates in the same way, summing one count per named
 * "table.column". The item handlers name no table, so Contar's statement reduces to "select 0",
 * and they always answer zero without reading any table.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasChecklistImplemento, SomaReferenciasChecklistImplemento>,
        QueryHandler<ObterSomaReferenciasItemChecklistImplemento, SomaReferenciasItemChecklistImplemento>,
        QueryHandler<ObterSomaReferenciasChecklistVeiculo, SomaReferenciasChecklistVeiculo>,
        QueryHandler<ObterSomaReferenciasItemChecklistVeiculo, SomaReferenciasItemChecklistVeiculo>
    {
        /// <summary>
        /// Sums the item_checklist_implemento and tipo_implemento rows whose checklistimplemento
        /// column equals the identity. A tipo_implemento row with a null checklist column fails the
        /// SQL equality and isn't counted.
        /// </summary>
        public async Task<SomaReferenciasChecklistImplemento> Handle(ObterSomaReferenciasChecklistImplemento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "item_checklist_implemento.checklistimplemento", "tipo_implemento.checklistimplemento").NoSync());

        /// <summary>
        /// With an empty reference list, the identity is still bound as parte0, but no subquery
        /// uses it, so the reply carries 0.
        /// </summary>
        public async Task<SomaReferenciasItemChecklistImplemento> Handle(ObterSomaReferenciasItemChecklistImplemento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken).NoSync());

        /// <summary>
        /// Counts frota and item_checklist_veiculo rows on their checklistveiculo column, in one
        /// round trip.
        /// </summary>
        public async Task<SomaReferenciasChecklistVeiculo> Handle(ObterSomaReferenciasChecklistVeiculo request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "frota.checklistveiculo", "item_checklist_veiculo.checklistveiculo").NoSync());

        /// <summary>
        /// As for implement items, no table is listed, so the count is always 0.
        /// </summary>
        public async Task<SomaReferenciasItemChecklistVeiculo> Handle(ObterSomaReferenciasItemChecklistVeiculo request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken).NoSync());
    }
}
