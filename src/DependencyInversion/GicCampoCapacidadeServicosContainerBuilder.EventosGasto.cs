/*
 * Produces the container registrations for the EventosGasto use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosGasto;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The set mirrors the alarm-event set (name, general, unit of measure, default value,
        /// create, remove); GetRegistrations yields it right after EventosAlarme.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEventosGastoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeEventoGasto>();
            yield return CreateSingleton<CasoUsoAlterarEventoGasto>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeMedidaEventoGasto>();
            yield return CreateSingleton<CasoUsoAlterarValorPadraoEventoGasto>();
            yield return CreateSingleton<CasoUsoCadastrarEventoGasto>();
            yield return CreateSingleton<CasoUsoDescadastrarEventoGasto>();
        }
    }
}
