/*
 * Produces the container registrations for the EventosAlarme use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosAlarme;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The set includes unit-of-measure and default-value changes. GetRegistrations takes these
        /// six late, well after the TipoEventoAlarme group that opens the event types.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEventosAlarmeRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeEventoAlarme>();
            yield return CreateSingleton<CasoUsoAlterarEventoAlarme>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeMedidaEventoAlarme>();
            yield return CreateSingleton<CasoUsoAlterarValorPadraoEventoAlarme>();
            yield return CreateSingleton<CasoUsoCadastrarEventoAlarme>();
            yield return CreateSingleton<CasoUsoDescadastrarEventoAlarme>();
        }
    }
}
