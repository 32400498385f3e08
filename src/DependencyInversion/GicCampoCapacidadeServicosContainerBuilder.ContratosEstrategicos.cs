/*
 * Produces the container registrations for the ContratosEstrategicos use cases: general, status,
 * dates and name changes, plus create and remove. GetRegistrations chains them into the builder's
 * sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Lazily yields six registrations; GetRegistrations takes them before the Taticos and
        /// Operacionais contract groups, even though those are declared alphabetically elsewhere.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetContratosEstrategicosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarContratoEstrategico>();
            yield return CreateSingleton<CasoUsoAlterarStatusContratoEstrategico>();
            yield return CreateSingleton<CasoUsoAlterarDatasContratoEstrategico>();
            yield return CreateSingleton<CasoUsoAlterarNomeContratoEstrategico>();
            yield return CreateSingleton<CasoUsoCadastrarContratoEstrategico>();
            yield return CreateSingleton<CasoUsoDescadastrarContratoEstrategico>();
        }
    }
}
