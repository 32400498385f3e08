/*
 * Produces the container registrations for the TiposAtividade rename, create and remove use cases,
 * for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposAtividade;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations pulls this group after Talhoes and before the five Eventos groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTiposAtividadeRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoAtividade>();
            yield return CreateSingleton<CasoUsoCadastrarTipoAtividade>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoAtividade>();
        }
    }
}
