/*
 * Produces the container registrations for the two FrentesTrabalhoMicroPlanejamento use cases,
 * create and remove.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// GetRegistrations yields these two right after GetMicroPlanejamentosRegistrations, as
        /// positions 72 and 73.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrentesTrabalhoMicroPlanejamentoRegistrations()
        {
            yield return CreateSingleton<CasoUsoCadastrarFrenteTrabalhoMicroPlanejamento>();
            yield return CreateSingleton<CasoUsoDescadastrarFrenteTrabalhoMicroPlanejamento>();
        }
    }
}
