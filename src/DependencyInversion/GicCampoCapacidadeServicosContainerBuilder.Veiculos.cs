/*
 * Produces the container registrations for the Veiculos use cases, the largest group at eleven,
 * for GetRegistrations to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Two create variants (CasoUsoCadastrarVeiculo and CasoUsoCadastrarVeiculoCompleto) are
        /// registered beside each other. The characteristics, activity-behaviour and
        /// telemetry-behaviour changes sit with the general and name changes.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetVeiculosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarVeiculo>();
            yield return CreateSingleton<CasoUsoAlterarCaracteristicasVeiculo>();
            yield return CreateSingleton<CasoUsoAlterarComportamentoAtividadeVeiculo>();
            yield return CreateSingleton<CasoUsoAlterarComportamentoTelemetriaVeiculo>();
            yield return CreateSingleton<CasoUsoAlterarNomeVeiculo>();
            yield return CreateSingleton<CasoUsoCadastrarVeiculo>();
            yield return CreateSingleton<CasoUsoCadastrarVeiculoCompleto>();
            yield return CreateSingleton<CasoUsoDescadastrarVeiculo>();

            // Reassociation with a company and with a fleet; these are separate from the fleet's
            // own registrations in GetFrotasRegistrations.
            yield return CreateSingleton<CasoUsoReassociarEmpresaVeiculo>();
            yield return CreateSingleton<CasoUsoReassociarFrotaVeiculo>();

            // The work-front change stands in its own group, as the matching case does in
            // GetDispositivosRegistrations.
            yield return CreateSingleton<CasoUsoAlterarFrenteTrabalhoVeiculo>();
        }
    }
}
