/*
 * Produces the container registrations for the Pessoas use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The largest set after Veiculos, with ten registrations. It includes two create variants
        /// (CasoUsoCadastrarPessoa and CasoUsoCadastrarPessoaCompleta) and language and
        /// access-level changes.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetPessoasRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarPessoa>();
            yield return CreateSingleton<CasoUsoAlterarIdiomaPessoa>();
            yield return CreateSingleton<CasoUsoAlterarNomePessoa>();
            yield return CreateSingleton<CasoUsoAlterarNivelAcessoPessoa>();
            yield return CreateSingleton<CasoUsoCadastrarPessoa>();
            yield return CreateSingleton<CasoUsoCadastrarPessoaCompleta>();
            yield return CreateSingleton<CasoUsoDescadastrarPessoa>();

            // Company reassociation and the login and password resets are grouped after the core
            // create, change and remove use cases; together they raise the count to ten.
            yield return CreateSingleton<CasoUsoReassociarEmpresaPessoa>();
            yield return CreateSingleton<CasoUsoRedefinirLoginPessoa>();
            yield return CreateSingleton<CasoUsoRedefinirSenhaPessoa>();
        }
    }
}
