/*
 * Produces the container registrations for the MicroPlanejamentos use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// This set has a short-name change besides the full-name one, as does OrdensServico.
        /// GetRegistrations yields these five as positions 67 to 71, just before the
        /// FrentesTrabalhoMicroPlanejamento pair.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetMicroPlanejamentosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarMicroPlanejamento>();
            yield return CreateSingleton<CasoUsoAlterarNomeCurtoMicroPlanejamento>();
            yield return CreateSingleton<CasoUsoAlterarNomeMicroPlanejamento>();
            yield return CreateSingleton<CasoUsoCadastrarMicroPlanejamento>();
            yield return CreateSingleton<CasoUsoDescadastrarMicroPlanejamento>();
        }
    }
}
