/*
 * Produces the container registrations for the two ReceitasOperacao use cases, create and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ReceitasOperacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// This group has no change use cases; GetRegistrations yields it after FrotasAtividade.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetReceitasOperacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarReceitaOperacao>();
            yield return CreateSingleton<CasoUsoDescadastrarReceitaOperacao>();
        }
    }
}
