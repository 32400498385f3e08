/*
 * Produces the container registrations for the ContratosTaticos use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Matches the strategic contract set one for one (general, status, dates, name, create,
        /// remove); GetRegistrations yields it between the strategic and operational groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetContratosTaticosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarContratoTatico>();
            yield return CreateSingleton<CasoUsoAlterarStatusContratoTatico>();
            yield return CreateSingleton<CasoUsoAlterarDatasContratoTatico>();
            yield return CreateSingleton<CasoUsoAlterarNomeContratoTatico>();
            yield return CreateSingleton<CasoUsoCadastrarContratoTatico>();
            yield return CreateSingleton<CasoUsoDescadastrarContratoTatico>();
        }
    }
}
