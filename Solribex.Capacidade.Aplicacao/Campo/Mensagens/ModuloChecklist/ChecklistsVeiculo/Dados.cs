/*
 * Result record holding the reference total returned by the ChecklistVeiculo query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Dados
{
    public sealed record SomaReferenciasChecklistVeiculo(int Total);
}
