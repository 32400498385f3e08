/*
 * Produces the container registrations for the EventosManutencao use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The six registrations follow the same pattern as the alarm and expense events;
        /// GetRegistrations yields them between EventosGasto and EventosOcupacao.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEventosManutencaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeEventoManutencao>();
            yield return CreateSingleton<CasoUsoAlterarEventoManutencao>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeMedidaEventoManutencao>();
            yield return CreateSingleton<CasoUsoAlterarValorPadraoEventoManutencao>();
            yield return CreateSingleton<CasoUsoCadastrarEventoManutencao>();
            yield return CreateSingleton<CasoUsoDescadastrarEventoManutencao>();
        }
    }
}
