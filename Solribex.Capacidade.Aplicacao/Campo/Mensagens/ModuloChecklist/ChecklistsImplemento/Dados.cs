/*
 * Result record holding the reference total returned by the ChecklistImplemento query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Dados
{
    public sealed record SomaReferenciasChecklistImplemento(int Total);
}
