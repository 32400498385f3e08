/*
 * Produces the container registrations for the Turnos use cases, for GetRegistrations to chain
 * into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// The three change use cases come first, including the schedule change. Company
        /// reassociation is placed before create and remove here, unlike most groups, where
        /// reassociation comes last.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTurnosRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarTurno>();
            yield return CreateSingleton<CasoUsoAlterarHorarioTurno>();
            yield return CreateSingleton<CasoUsoAlterarNomeTurno>();

            yield return CreateSingleton<CasoUsoReassociarEmpresaTurno>();
            yield return CreateSingleton<CasoUsoCadastrarTurno>();
            yield return CreateSingleton<CasoUsoDescadastrarTurno>();
        }
    }
}
