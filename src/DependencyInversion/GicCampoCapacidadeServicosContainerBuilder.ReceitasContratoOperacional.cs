/*
 * Produces the container registrations for the ReceitasContratoOperacional use cases, for
 * GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Six registrations covering general, dosage-per-hectare, controller-number and
        /// total-product changes, plus create and remove. The set matches the ReceitasMissao set
        /// one for one, so a change to one shape usually has a twin in the other.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetReceitasContratoOperacionalRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarReceitaContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarDosagemHectareReceitaContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarNumeroControladorReceitaContratoOperacional>();
            yield return CreateSingleton<CasoUsoAlterarTotalProdutoReceitaContratoOperacional>();
            yield return CreateSingleton<CasoUsoCadastrarReceitaContratoOperacional>();
            yield return CreateSingleton<CasoUsoDescadastrarReceitaContratoOperacional>();
        }
    }
}
