/*
 * Produces the container registrations for the TiposImplementoAtividade use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplementoAtividade;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The same shape as ImplementosOperacao (create, remove, characteristics, recommendation).
        /// The recommendation type here is named CasoUsoAlterarRecomendacaoTipoImplemento, without
        /// Atividade.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTiposImplementoAtividadeRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarTipoImplementoAtividade>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoImplementoAtividade>();
            yield return CreateSingleton<CasoUsoAlterarCaracteristicasTipoImplementoAtividade>();
            yield return CreateSingleton<CasoUsoAlterarRecomendacaoTipoImplemento>();
        }
    }
}
