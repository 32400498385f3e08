/*
 * Produces the container registrations for the SecoesProdutoAplicacao use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The same four-part shape as SecoesControlador (name, configuration, create, remove);
        /// GetRegistrations yields this group earlier, right after ProdutosAplicacao.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetSecoesProdutoAplicacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoAlterarConfiguracaoSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoCadastrarSecaoProdutoAplicacao>();
            yield return CreateSingleton<CasoUsoDescadastrarSecaoProdutoAplicacao>();
        }
    }
}
