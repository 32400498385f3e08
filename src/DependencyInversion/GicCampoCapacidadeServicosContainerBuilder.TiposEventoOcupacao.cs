/*
 * Produces the container registrations for the TiposEventoOcupacao use cases, for GetRegistrations
 * to chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoOcupacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {

        /// <summary>
        /// This is the only event-type set with a classification change, so it yields four
        /// registrations where the other event types yield three.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetTipoEventoOcupacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeTipoEventoOcupacao>();
            yield return CreateSingleton<CasoUsoAlterarClassificacaoTipoEventoOcupacao>();
            yield return CreateSingleton<CasoUsoCadastrarTipoEventoOcupacao>();
            yield return CreateSingleton<CasoUsoDescadastrarTipoEventoOcupacao>();
        }
    }
}
