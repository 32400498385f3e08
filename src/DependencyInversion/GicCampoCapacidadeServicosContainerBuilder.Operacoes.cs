/*
 * Produces the container registrations for the Operacoes use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The five include a recommendation change. Its implement-level counterparts are
        /// registered by the ImplementosOperacao and TiposImplementoAtividade methods.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetOperacoesRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarOperacao>();
            yield return CreateSingleton<CasoUsoAlterarNomeOperacao>();
            yield return CreateSingleton<CasoUsoAlterarRecomendacaoOperacao>();
            yield return CreateSingleton<CasoUsoCadastrarOperacao>();
            yield return CreateSingleton<CasoUsoDescadastrarOperacao>();
        }
    }
}
