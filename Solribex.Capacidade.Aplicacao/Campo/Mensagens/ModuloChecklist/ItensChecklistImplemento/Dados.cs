/*
 * Result record holding the reference total returned by the ChecklistImplemento item query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Dados
{
    public sealed record SomaReferenciasItemChecklistImplemento(int Total);
}
