/*
 * Produces the container registrations for the ReceitasMissao use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.ReceitasMissao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// These mirror the ReceitasContratoOperacional registrations (dosage per hectare,
        /// controller number, total product); GetRegistrations yields this group immediately after
        /// that one.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetReceitasMissaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarReceitaMissao>();
            yield return CreateSingleton<CasoUsoAlterarDosagemHectareReceitaMissao>();
            yield return CreateSingleton<CasoUsoAlterarNumeroControladorReceitaMissao>();
            yield return CreateSingleton<CasoUsoAlterarTotalProdutoReceitaMissao>();
            yield return CreateSingleton<CasoUsoCadastrarReceitaMissao>();
            yield return CreateSingleton<CasoUsoDescadastrarReceitaMissao>();
        }
    }
}
