/*
 * Produces the container registrations for the Talhoes use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The same six-part shape as Blocos and Fazendas (general, area, outline, name, create,
        /// remove), but with no company-reassociation case.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTalhoesRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarTalhao>();
            yield return CreateSingleton<CasoUsoAlterarAreaTalhao>();
            yield return CreateSingleton<CasoUsoAlterarContornoTalhao>();
            yield return CreateSingleton<CasoUsoAlterarNomeTalhao>();
            yield return CreateSingleton<CasoUsoCadastrarTalhao>();
            yield return CreateSingleton<CasoUsoDescadastrarTalhao>();
        }
    }
}
