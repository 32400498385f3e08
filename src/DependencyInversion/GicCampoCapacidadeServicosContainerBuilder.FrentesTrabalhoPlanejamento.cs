/*
 * Produces the container registrations for the two FrentesTrabalhoPlanejamento use cases, create
 * and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoPlanejamento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these after the Motoristas pair, not directly after
        /// Planejamentos.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrentesTrabalhoPlanejamentoRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarFrenteTrabalhoPlanejamento>();
            yield return CreateSingleton<CasoUsoDescadastrarFrenteTrabalhoPlanejamento>();
        }
    }
}
