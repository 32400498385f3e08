/*
 * Produces the container registrations for the ItensChecklistImplemento use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these three right after ChecklistsImplemento, so the checklist
        /// and its items sit next to each other in the sequence.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetItensChecklistImplementoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeItemChecklistImplemento>();
            yield return CreateSingleton<CasoUsoCadastrarItemChecklistImplemento>();
            yield return CreateSingleton<CasoUsoDescadastrarItemChecklistImplemento>();
        }
    }
}
