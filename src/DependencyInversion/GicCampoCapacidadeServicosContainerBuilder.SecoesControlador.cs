/*
 * Produces the container registrations for the SecoesControlador use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The set adds a configuration change to rename, create and remove. GetRegistrations
        /// yields it after Controladores and before the sensor groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSecoesControladorRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSecaoControlador>();
            yield return CreateSingleton<CasoUsoAlterarConfiguracaoSecaoControlador>();
            yield return CreateSingleton<CasoUsoCadastrarSecaoControlador>();
            yield return CreateSingleton<CasoUsoDescadastrarSecaoControlador>();
        }
    }
}
