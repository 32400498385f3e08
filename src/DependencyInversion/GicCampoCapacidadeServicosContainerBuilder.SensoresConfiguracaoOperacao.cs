/*
 * Produces the container registrations for the SensoresConfiguracaoOperacao use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Name and number changes plus create and remove. This is the first of the four sensor
        /// groups, which share this four-registration shape.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSensoresConfiguracaoOperacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSensorConfiguracaoOperacao>();
            yield return CreateSingleton<CasoUsoAlterarNumeroSensorConfiguracaoOperacao>();
            yield return CreateSingleton<CasoUsoCadastrarSensorConfiguracaoOperacao>();
            yield return CreateSingleton<CasoUsoDescadastrarSensorConfiguracaoOperacao>();
        }
    }
}
