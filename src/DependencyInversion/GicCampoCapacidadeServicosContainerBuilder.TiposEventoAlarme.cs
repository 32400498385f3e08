/*
 * Produces the container registrations for the TiposEventoAlarme use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoAlarme;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The method name uses singular TipoEvento while the file uses TiposEvento;
        /// GetRegistrations calls it by this name, as the fourth group.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTipoEventoAlarmeRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoEventoAlarme>();
            yield return CreateSingleton<CasoUsoCadastrarTipoEventoAlarme>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoEventoAlarme>();
        }
    }
}
