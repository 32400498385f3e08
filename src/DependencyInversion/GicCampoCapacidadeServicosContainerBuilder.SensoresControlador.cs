/*
 * Produces the container registrations for the SensoresControlador use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresControlador;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Although it is declared among the sensor groups, GetRegistrations yields it last of the
        /// four, just before Versionamento.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSensoresControladorRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSensorControlador>();
            yield return CreateSingleton<CasoUsoAlterarNumeroSensorControlador>();
            yield return CreateSingleton<CasoUsoCadastrarSensorControlador>();
            yield return CreateSingleton<CasoUsoDescadastrarSensorControlador>();
        }
    }
}
