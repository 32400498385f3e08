/*
 * Models a named item of a vehicle checklist. It holds the owning checklist's identity read-only
 * from construction, and no method here moves the item to another checklist.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistVeiculo
{
    public sealed class ItemChecklistVeiculo(IdentidadeItemChecklistVeiculo identidade, IdentidadeChecklistVeiculo checklistVeiculo, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeItemChecklistVeiculo>(identidade, nome)
    {
        public IdentidadeChecklistVeiculo IdentidadeChecklistVeiculo { get; } = checklistVeiculo;
    }

    public interface RepositorioItemChecklistVeiculo : RepositorioNomeado<ItemChecklistVeiculo, IdentidadeItemChecklistVeiculo>;
}
