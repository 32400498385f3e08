/*
 * Produces the container registrations for the three Aplicativos use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Aplicativos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// An iterator, so the CreateSingleton calls run only while the sequence is enumerated;
        /// GetRegistrations yields these three first, as positions 1 to 3.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetAplicativosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeAplicativo>();
            yield return CreateSingleton<CasoUsoCadastrarAplicativo>();
            yield return CreateSingleton<CasoUsoDescadastrarAplicativo>();
        }
    }
}
