/*
 * Produces the container registrations for the Fazendas use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The first six match the Blocos and Talhoes sets (general, area, outline, name, create,
        /// remove); the company-reassociation use case after the blank line makes seven.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFazendasRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarFazenda>();
            yield return CreateSingleton<CasoUsoAlterarAreaFazenda>();
            yield return CreateSingleton<CasoUsoAlterarContornoFazenda>();
            yield return CreateSingleton<CasoUsoAlterarNomeFazenda>();
            yield return CreateSingleton<CasoUsoCadastrarFazenda>();
            yield return CreateSingleton<CasoUsoDescadastrarFazenda>();

            // Lives in the Fazendas namespace and is registered only here.
            yield return CreateSingleton<CasoUsoReassociarEmpresaFazenda>();
        }
    }
}
