/*
 * Produces the container registrations for the TiposEventoSensor use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoSensor;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The last of the five TipoEvento groups that GetRegistrations yields back to back, before
        /// CategoriasProduto.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTipoEventoSensorRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoEventoSensor>();
            yield return CreateSingleton<CasoUsoCadastrarTipoEventoSensor>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoEventoSensor>();
        }
    }
}
