/*
 * Produces the container registrations for the four Empresas use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Empresas;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Yields lazily; GetRegistrations pulls this group right after Dispositivos. Other groups'
        /// company-reassociation use cases are registered in their own methods.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEmpresasRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarEmpresa>();
            yield return CreateSingleton<CasoUsoAlterarNomeEmpresa>();
            yield return CreateSingleton<CasoUsoCadastrarEmpresa>();
            yield return CreateSingleton<CasoUsoDescadastrarEmpresa>();
        }
    }
}
