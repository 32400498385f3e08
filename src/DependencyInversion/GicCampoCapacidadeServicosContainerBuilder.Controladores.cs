/*
 * Produces the container registrations for the Controladores use cases, for GetRegistrations to
 * chain into the builder's sequence, among the configuration groups.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.Controladores;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Besides rename, create and remove, this set registers a number change; GetRegistrations
        /// yields it after SecoesProdutoAplicacao and before SecoesControlador.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetControladoresRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeControlador>();
            yield return CreateSingleton<CasoUsoAlterarNumeroControlador>();
            yield return CreateSingleton<CasoUsoCadastrarControlador>();
            yield return CreateSingleton<CasoUsoDescadastrarControlador>();
        }
    }
}
