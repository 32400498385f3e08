/*
 * Declares a named implement checklist with no state beyond identity and name. Its items refer
 * back to it by identity, and the checklist keeps no list of its items.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento
{
    public sealed class ChecklistImplemento(IdentidadeChecklistImplemento identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeChecklistImplemento>(identidade, nome);

    public interface RepositorioChecklistImplemento : RepositorioNomeado<ChecklistImplemento, IdentidadeChecklistImplemento>;
}
