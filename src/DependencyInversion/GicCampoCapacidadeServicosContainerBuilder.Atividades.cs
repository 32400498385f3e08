/*
 * Produces the container registrations for the Atividades use cases, for GetRegistrations to chain
 * into the builder's sequence, right after the Aplicativos set.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// CasoUsoAlterarAplicativoAtividade is registered here with the other Atividades types,
        /// not with the Aplicativos ones; GetRegistrations yields these five as positions 4 to 8.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetAtividadesRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarAtividade>();
            yield return CreateSingleton<CasoUsoAlterarAplicativoAtividade>();
            yield return CreateSingleton<CasoUsoAlterarNomeAtividade>();
            yield return CreateSingleton<CasoUsoCadastrarAtividade>();
            yield return CreateSingleton<CasoUsoDescadastrarAtividade>();
        }
    }
}
