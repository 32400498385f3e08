/*
 * Produces the last group of registrations that GetRegistrations chains: a data structure type and
 * the data-initialisation and version use cases.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVersionamento.Versionamento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// EstruturaDeDados is the one type in these registrations not named CasoUso, but it goes
        /// through the same CreateSingleton call. These three are positions 270 to 272 of the full
        /// sequence.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetVersionamentoRegistrations()
        {
            yield return CreateSingleton<EstruturaDeDados>();
            yield return CreateSingleton<CasoUsoInicializarDados>();
            yield return CreateSingleton<CasoUsoObterVersao>();
        }
    }
}
