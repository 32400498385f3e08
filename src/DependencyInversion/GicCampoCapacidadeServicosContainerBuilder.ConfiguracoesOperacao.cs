/*
 * Produces the container registrations for the ConfiguracoesOperacao use cases, for
 * GetRegistrations to chain into the builder's sequence, ahead of its sections, controllers and
 * sensors.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields this group first among the configuration groups that share the
        /// ModuloConfiguracaoOperacao namespace root.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetConfiguracoesOperacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeConfiguracaoOperacao>();
            yield return CreateSingleton<CasoUsoCadastrarConfiguracaoOperacao>();
            yield return CreateSingleton<CasoUsoDescadastrarConfiguracaoOperacao>();
        }
    }
}
