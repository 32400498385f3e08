/*
 * Produces the container registrations for the Implementos use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The set covers general, width, name and maneuver-time changes, plus create and remove;
        /// with the company-reassociation case it totals seven registrations.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetImplementosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarImplemento>();
            yield return CreateSingleton<CasoUsoAlterarLarguraImplemento>();
            yield return CreateSingleton<CasoUsoAlterarNomeImplemento>();
            yield return CreateSingleton<CasoUsoAlterarTempoManobraImplemento>();
            yield return CreateSingleton<CasoUsoCadastrarImplemento>();
            yield return CreateSingleton<CasoUsoDescadastrarImplemento>();

            // Separated by a blank line like the other reassociation cases; it is the last one
            // emitted by this method.
            yield return CreateSingleton<CasoUsoReassociarEmpresaImplemento>();
        }
    }
}
