/*
 * Produces the container registrations for the EventosSensor use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Six registrations in the shared event pattern; this is the last event group
        /// GetRegistrations pulls, just before TiposImplemento.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEventosSensorRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeEventoSensor>();
            yield return CreateSingleton<CasoUsoAlterarEventoSensor>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeMedidaEventoSensor>();
            yield return CreateSingleton<CasoUsoAlterarValorPadraoEventoSensor>();
            yield return CreateSingleton<CasoUsoCadastrarEventoSensor>();
            yield return CreateSingleton<CasoUsoDescadastrarEventoSensor>();
        }
    }
}
