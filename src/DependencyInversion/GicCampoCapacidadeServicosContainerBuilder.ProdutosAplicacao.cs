/*
 * Produces the container registrations for the ProdutosAplicacao use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ProdutosAplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// This group sits in ModuloConfiguracaoOperacao, not ModuloProduto, so GetRegistrations
        /// yields it among the configuration groups.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetProdutosAplicacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoCadastrarProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoDescadastrarProdutoAplicacao>();
        }
    }
}
