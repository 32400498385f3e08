/*
 * Produces the container registrations for the ImplementosOperacao use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ImplementosOperacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Create and remove come first here, then the characteristics and recommendation changes.
        /// The recommendation type is named for Implemento, but it lives in this namespace.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetImplementosOperacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarImplementoOperacao>();
            yield return CreateSingleton<CasoUsoDescadastrarImplementoOperacao>();
            yield return CreateSingleton<CasoUsoAlterarCaracteristicasImplementoOperacao>();
            yield return CreateSingleton<CasoUsoAlterarRecomendacaoImplemento>();
        }
    }
}
