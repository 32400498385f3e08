/*
 * Produces the container registrations for the EventosOcupacao use cases, for GetRegistrations to
 * chain into the builder's sequence.
 */
using System.Collections.Generic;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public partial class GicCampoCapacidadeServicosContainerBuilder
    {
        /// <summary>
        /// Unlike the other event sets, this one has no default-value change, so it yields five
        /// registrations instead of six.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetEventosOcupacaoRegistrations()
        {
            yield return CreateSingleton<CasoUsoAlterarNomeEventoOcupacao>();
            yield return CreateSingleton<CasoUsoAlterarEventoOcupacao>();
            yield return CreateSingleton<CasoUsoAlterarUnidadeMedidaEventoOcupacao>();
            yield return CreateSingleton<CasoUsoCadastrarEventoOcupacao>();
            yield return CreateSingleton<CasoUsoDescadastrarEventoOcupacao>();
        }
    }
}
