/*
 * Produces the container registrations for the TiposImplemento use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Rename, create and remove come first; the checklist reassociation follows the blank
        /// line.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTiposImplementoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoImplemento>();
            yield return CreateSingleton<CasoUsoCadastrarTipoImplemento>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoImplemento>();

            // CasoUsoReassociarChecklistImplemento is in the TiposImplemento namespace, so its
            // registration is here rather than in the ChecklistsImplemento method.
            yield return CreateSingleton<CasoUsoReassociarChecklistImplemento>();
        }
    }
}
