/*
 * Produces the container registrations for the ChecklistsImplemento use cases, for
 * GetRegistrations to chain into the builder's sequence, next to the checklist-item set.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsImplemento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The CasoUsoReassociarChecklistImplemento registration is not here;
        /// GetTiposImplementoRegistrations yields it.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetChecklistsImplementoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeChecklistImplemento>();
            yield return CreateSingleton<CasoUsoCadastrarChecklistImplemento>();
            yield return CreateSingleton<CasoUsoDescadastrarChecklistImplemento>();
        }
    }
}
