/*
 * Produces the container registrations for the OrdensServico use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.OrdensServico;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The same five-part shape as MicroPlanejamentos (general, short name, name, create,
        /// remove); the FrentesTrabalhoOrdemServico pair follows it in GetRegistrations.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetOrdensServicoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarOrdemServico>();
            yield return CreateSingleton<CasoUsoAlterarNomeCurtoOrdemServico>();
            yield return CreateSingleton<CasoUsoAlterarNomeOrdemServico>();
            yield return CreateSingleton<CasoUsoCadastrarOrdemServico>();
            yield return CreateSingleton<CasoUsoDescadastrarOrdemServico>();
        }
    }
}
