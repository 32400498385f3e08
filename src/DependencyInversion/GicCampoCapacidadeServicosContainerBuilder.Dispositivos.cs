/*
 * Produces the container registrations for the Dispositivos use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The first four are the edit, rename, create and remove set; the two after the blank line
        /// cover relinking to a company and to a work front.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetDispositivosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarDispositivo>();
            yield return CreateSingleton<CasoUsoAlterarNomeDispositivo>();
            yield return CreateSingleton<CasoUsoCadastrarDispositivo>();
            yield return CreateSingleton<CasoUsoDescadastrarDispositivo>();

            // These extra registrations are only emitted after the four core ones; nothing else
            // here depends on that order.
            yield return CreateSingleton<CasoUsoReassociarEmpresaDispositivo>();
            yield return CreateSingleton<CasoUsoAlterarFrenteTrabalhoDispositivo>();
        }
    }
}
