/*
 * Produces the container registrations for the Planejamentos rename, create and remove use cases,
 * for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Planejamentos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these right after Pessoas. Unlike the other two planning groups,
        /// its FrentesTrabalho pair does not follow directly, because Motoristas comes first.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetPlanejamentosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomePlanejamento>();
            yield return CreateSingleton<CasoUsoCadastrarPlanejamento>();
            yield return CreateSingleton<CasoUsoDescadastrarPlanejamento>();
        }
    }
}
