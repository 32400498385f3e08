/*
 * Models a named implement type that points to one implement checklist by identity.
 * ReassociarChecklist swaps that reference by handing the current value, the new value and a
 * setter to Alteracao.Aplicar, then returns its events.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento
{
    public sealed class TipoImplemento(IdentidadeTipoImplemento identidade, NomeEntidade nome, IdentidadeChecklistImplemento checklistImplemento)
        : AgregadoNomeado<IdentidadeTipoImplemento>(identidade, nome)
    {
        /// <summary>
        /// Holds only the checklist's identity, not the checklist itself.
        /// </summary>
        public IdentidadeChecklistImplemento ChecklistImplemento { get; private set; } = checklistImplemento;

        public DomainEventCollection ReassociarChecklist(IdentidadeChecklistImplemento novoChecklist) =>
            Alteracao.Aplicar(ChecklistImplemento, novoChecklist, valor => ChecklistImplemento = valor);
    }

    public interface RepositorioTipoImplemento : RepositorioNomeado<TipoImplemento, IdentidadeTipoImplemento>;
}
