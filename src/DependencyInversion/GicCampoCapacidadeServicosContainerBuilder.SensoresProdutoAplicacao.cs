/*
 * Produces the container registrations for the SensoresProdutoAplicacao use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Four registrations with name and number changes; this is the second sensor group in
        /// GetRegistrations order.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSensoresProdutoAplicacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSensorProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoAlterarNumeroSensorProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoCadastrarSensorProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoDescadastrarSensorProdutoAplicacao>();
        }
    }
}
