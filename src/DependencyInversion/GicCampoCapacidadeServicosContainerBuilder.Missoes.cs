/*
 * Produces the container registrations for the Missoes use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.Missoes;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Seven registrations covering general, status, dates, application-map and name changes,
        /// plus create and remove; GetRegistrations yields them after the three contract groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetMissoesRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarMissao>();
            yield return CreateSingleton<CasoUsoAlterarStatusMissao>();
            yield return CreateSingleton<CasoUsoAlterarDatasMissao>();
            yield return CreateSingleton<CasoUsoAlterarMapaAplicacaoMissao>();
            yield return CreateSingleton<CasoUsoAlterarNomeMissao>();
            yield return CreateSingleton<CasoUsoCadastrarMissao>();
            yield return CreateSingleton<CasoUsoDescadastrarMissao>();
        }
    }
}
