/*
 * Produces the container registrations for the Receitas use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Receitas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The item-list change is registered beside rename, create and remove. GetRegistrations
        /// yields this group after the ReceitasContratoOperacional and ReceitasMissao groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetReceitasRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarItemsReceita>();
            yield return CreateSingleton<CasoUsoAlterarNomeReceita>();
            yield return CreateSingleton<CasoUsoCadastrarReceita>();
            yield return CreateSingleton<CasoUsoDescadastrarReceita>();
        }
    }
}
