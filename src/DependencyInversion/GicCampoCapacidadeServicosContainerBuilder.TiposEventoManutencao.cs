/*
 * Produces the container registrations for the TiposEventoManutencao use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoManutencao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Three registrations for rename, create and remove; GetRegistrations yields them between
        /// the expense and occupation event-type groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTipoEventoManutencaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoEventoManutencao>();
            yield return CreateSingleton<CasoUsoCadastrarTipoEventoManutencao>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoEventoManutencao>();
        }
    }
}
