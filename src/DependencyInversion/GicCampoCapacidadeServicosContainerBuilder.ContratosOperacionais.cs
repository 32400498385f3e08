/*
 * Produces the container registrations for the ContratosOperacionais use cases, for
 * GetRegistrations to chain into the builder's sequence. The set adds an application-map change
 * that the strategic and tactical contract sets lack.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Seven registrations, emitted in this order; GetRegistrations pulls them after the
        /// Taticos group, so the contract groups run Estrategicos, Taticos, Operacionais rather
        /// than in alphabetical order.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetContratosOperacionaisRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarStatusContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarDatasContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarNomeContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarMapaAplicacaoContratoOperacional>();
            yield return CreateSingleton<CasoUsoCadastrarContratoOperacional>();
            yield return CreateSingleton<CasoUsoDescadastrarContratoOperacional>();
        }
    }
}
