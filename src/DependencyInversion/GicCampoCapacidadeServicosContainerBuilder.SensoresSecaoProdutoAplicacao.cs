/*
 * Produces the container registrations for the SensoresSecaoProdutoAplicacao use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Four registrations in the shared sensor shape; GetRegistrations yields them third among
        /// the sensor groups, as positions 262 to 265.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSensoresSecaoProdutoAplicacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSensorSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoAlterarNumeroSensorSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoCadastrarSensorSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoDescadastrarSensorSecaoProdutoAplicacao>();
        }
    }
}
