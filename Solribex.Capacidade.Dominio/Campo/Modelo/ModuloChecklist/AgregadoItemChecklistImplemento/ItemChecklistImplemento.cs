/*
 * Models a named item of an implement checklist. The owning checklist's identity is fixed at
 * construction and exposed read-only, and no method here reassigns it to another checklist.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento
{
    public sealed class ItemChecklistImplemento(IdentidadeItemChecklistImplemento identidade, IdentidadeChecklistImplemento checklistImplemento, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeItemChecklistImplemento>(identidade, nome)
    {
        public IdentidadeChecklistImplemento IdentidadeChecklistImplemento { get; } = checklistImplemento;
    }

    public interface RepositorioItemChecklistImplemento : RepositorioNomeado<ItemChecklistImplemento, IdentidadeItemChecklistImplemento>;
}
