/*
 * Produces the container registrations for the ItensChecklistVeiculo use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistVeiculo;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these three right after ChecklistsVeiculo, ending the checklist
        /// groups before the configuration ones.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetItensChecklistVeiculoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeItemChecklistVeiculo>();
            yield return CreateSingleton<CasoUsoCadastrarItemChecklistVeiculo>();
            yield return CreateSingleton<CasoUsoDescadastrarItemChecklistVeiculo>();
        }
    }
}
