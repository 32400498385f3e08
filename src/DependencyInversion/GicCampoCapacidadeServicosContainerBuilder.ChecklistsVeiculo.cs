/*
 * Produces the container registrations for the ChecklistsVeiculo use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The CasoUsoReassociarChecklistVeiculo registration is not here; GetFrotasRegistrations
        /// yields it, so search there when changing checklist reassociation.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetChecklistsVeiculoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeChecklistVeiculo>();
            yield return CreateSingleton<CasoUsoCadastrarChecklistVeiculo>();
            yield return CreateSingleton<CasoUsoDescadastrarChecklistVeiculo>();
        }
    }
}
