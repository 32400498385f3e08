/*
 * Produces the container registrations for the TiposEventoGasto use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoGasto;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Named with singular TipoEvento like its siblings; its three registrations follow the
        /// alarm types in GetRegistrations.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTipoEventoGastoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoEventoGasto>();
            yield return CreateSingleton<CasoUsoCadastrarTipoEventoGasto>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoEventoGasto>();
        }
    }
}
