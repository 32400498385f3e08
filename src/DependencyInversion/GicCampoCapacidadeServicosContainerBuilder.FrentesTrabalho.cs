/*
 * Produces the container registrations for the FrentesTrabalho use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.FrentesTrabalho;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Besides rename, create and remove, this set registers two permission changes tied to
        /// planning. The frente-trabalho links for MicroPlanejamento, OrdemServico and Planejamento
        /// have methods of their own.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetFrentesTrabalhoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeFrenteTrabalho>();
            yield return CreateSingleton<CasoUsoCadastrarFrenteTrabalho>();
            yield return CreateSingleton<CasoUsoDescadastrarFrenteTrabalho>();
            yield return CreateSingleton<CasoUsoAlterarPermissaoPlanejamentoFrenteTrabalho>();
            yield return CreateSingleton<CasoUsoAlterarPermissaoVisualizacaoPlanejamentoFrenteTrabalho>();
        }
    }
}
