/*
 * Produces the container registrations for the two FrentesTrabalhoOrdemServico use cases, create
 * and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoOrdemServico;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations takes these right after GetOrdensServicoRegistrations.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrentesTrabalhoOrdemServicoRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarFrenteTrabalhoOrdemServico>();
            yield return CreateSingleton<CasoUsoDescadastrarFrenteTrabalhoOrdemServico>();
        }
    }
}
