/*
 * Result record holding the reference total returned by the ChecklistVeiculo item query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Dados
{
    public sealed record SomaReferenciasItemChecklistVeiculo(int Total);
}
