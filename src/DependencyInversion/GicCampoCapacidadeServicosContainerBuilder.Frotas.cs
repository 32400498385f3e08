/*
 * Produces the container registrations for the Frotas use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Frotas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Yields rename, create and remove, then one checklist reassociation.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrotasRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeFrota>();
            yield return CreateSingleton<CasoUsoCadastrarFrota>();
            yield return CreateSingleton<CasoUsoDescadastrarFrota>();

            // CasoUsoReassociarChecklistVeiculo comes from the Frotas namespace, so it is
            // registered here and not in the ChecklistsVeiculo method.
            yield return CreateSingleton<CasoUsoReassociarChecklistVeiculo>();
        }
    }
}
