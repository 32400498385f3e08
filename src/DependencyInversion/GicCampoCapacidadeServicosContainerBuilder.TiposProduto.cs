/*
 * Produces the container registrations for the TiposProduto rename, create and remove use cases,
 * for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.TiposProduto;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these three after TiposImplemento and before Turnos.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTiposProdutoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoProduto>();
            yield return CreateSingleton<CasoUsoCadastrarTipoProduto>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoProduto>();
        }
    }
}
