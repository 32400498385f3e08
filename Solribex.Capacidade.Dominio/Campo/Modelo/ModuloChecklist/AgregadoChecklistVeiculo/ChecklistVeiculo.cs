/*
 * Declares a named vehicle checklist with only identity and name. Each vehicle checklist item
 * holds this checklist's identity, and the checklist keeps no item list.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo
{
    public sealed class ChecklistVeiculo(IdentidadeChecklistVeiculo identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeChecklistVeiculo>(identidade, nome);

    public interface RepositorioChecklistVeiculo : RepositorioNomeado<ChecklistVeiculo, IdentidadeChecklistVeiculo>;
}
