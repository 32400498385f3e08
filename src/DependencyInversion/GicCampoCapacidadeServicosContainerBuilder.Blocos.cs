/*
 * Produces the container registrations for the six Blocos use cases, including the area and
 * outline changes, for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Blocos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Enumerated third by GetRegistrations, so these six become positions 9 to 14; the order
        /// within the method sets only the order in which they are emitted.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetBlocosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarBloco>();
            yield return CreateSingleton<CasoUsoAlterarAreaBloco>();
            yield return CreateSingleton<CasoUsoAlterarContornoBloco>();
            yield return CreateSingleton<CasoUsoAlterarNomeBloco>();
            yield return CreateSingleton<CasoUsoCadastrarBloco>();
            yield return CreateSingleton<CasoUsoDescadastrarBloco>();
        }
    }
}
