/*
 * Produces the container registrations for the Produtos use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Produtos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Five registrations, including a unit change; GetRegistrations yields them before the
        /// three Receitas groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetProdutosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarProduto>();
            yield return CreateSingleton<CasoUsoAlterarNomeProduto>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeProduto>();
            yield return CreateSingleton<CasoUsoCadastrarProduto>();
            yield return CreateSingleton<CasoUsoDescadastrarProduto>();
        }
    }
}
