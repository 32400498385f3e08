/*
 * Produces the container registrations for the CategoriasProduto rename, create and remove use
 * cases, for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.CategoriasProduto;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Runs lazily; GetRegistrations pulls from it after the five TipoEvento groups and before
        /// Dispositivos.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetCategoriasProdutoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeCategoriaProduto>();
            yield return CreateSingleton<CasoUsoCadastrarCategoriaProduto>();
            yield return CreateSingleton<CasoUsoDescadastrarCategoriaProduto>();
        }
    }
}
