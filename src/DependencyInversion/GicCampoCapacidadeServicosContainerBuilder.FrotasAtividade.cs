/*
 * Produces the container registrations for the two FrotasAtividade use cases, create and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.FrotasAtividade;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations pulls these after TiposImplementoAtividade and before ReceitasOperacao.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrotasAtividadeRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarFrotaAtividade>();
            yield return CreateSingleton<CasoUsoDescadastrarFrotaAtividade>();
        }
    }
}
