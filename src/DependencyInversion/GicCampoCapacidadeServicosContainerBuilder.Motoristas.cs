/*
 * Produces the container registrations for the two Motoristas use cases, create and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Motoristas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// These come from the ModuloPlanejamento namespace; GetRegistrations yields them between
        /// Planejamentos and FrentesTrabalhoPlanejamento.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetMotoristasRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarMotorista>();
            yield return CreateSingleton<CasoUsoDescadastrarMotorista>();
        }
    }
}
