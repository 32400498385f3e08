/*
 * Builds the dependency-injection container for every use case in the ModuloX namespaces. Each of
 * the 61 partial files contributes one lazy iterator of CreateSingleton registrations.
 * GetRegistrations concatenates all of them in a fixed order and hands the combined sequence to
 * the ImmutableContainerBuilder base constructor, along with a true flag. The shown code shares no
 * state between the parts; the only coupling is that a group method contributes nothing unless
 * GetRegistrations chains it. In total the chain yields 272 registrations, which the base receives
 * in that order.
 */
using System.Collections.Generic;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion
{
    public sealed partial class GicCampoCapacidadeServicosContainerBuilder : ImmutableContainerBuilder
    {
        /// <summary>
        /// The registration sequence must come from static methods: a base-constructor argument
        /// cannot reference the instance that is still being built. GetRegistrations() returns an
        /// unstarted iterator, so no CreateSingleton call runs here. The group methods execute only
        /// when the base constructor, or whoever it hands the sequence to, enumerates the sequence.
        /// Each further enumeration runs them again and creates new registration objects.
        /// </summary>
        public GicCampoCapacidadeServicosContainerBuilder() : base(GetRegistrations(), true) { }

        /// <summary>
        /// Concatenates the group iterators one after another with foreach and yield return. The
        /// result keeps the order of the calls below and the order within each group. For example,
        /// Aplicativos gives positions 1 to 3 and Atividades 4 to 8, and Versionamento ends at 272.
        /// To add a new partial group, add a block here; otherwise its registrations never reach
        /// the base constructor.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetRegistrations()
        {
            // This chain follows no alphabetical order. Each block just appends one group, so
            // moving a block changes only where its registrations appear in the sequence passed to
            // the base.
            foreach (var registration in GetAplicativosRegistrations())
                yield return registration;
            foreach (var registration in GetAtividadesRegistrations())
                yield return registration;
            foreach (var registration in GetBlocosRegistrations())
                yield return registration;
            // The five TipoEvento groups come early, right after Blocos, while the matching
            // Eventos groups are yielded much later, after TiposAtividade.
            foreach (var registration in GetTipoEventoAlarmeRegistrations())
                yield return registration;
            foreach (var registration in GetTipoEventoGastoRegistrations())
                yield return registration;
            foreach (var registration in GetTipoEventoManutencaoRegistrations())
                yield return registration;
            foreach (var registration in GetTipoEventoOcupacaoRegistrations())
                yield return registration;
            foreach (var registration in GetTipoEventoSensorRegistrations())
                yield return registration;
            foreach (var registration in GetCategoriasProdutoRegistrations())
                yield return registration;
            foreach (var registration in GetDispositivosRegistrations())
                yield return registration;
            foreach (var registration in GetEmpresasRegistrations())
                yield return registration;
            foreach (var registration in GetFazendasRegistrations())
                yield return registration;
            foreach (var registration in GetFrentesTrabalhoRegistrations())
                yield return registration;
            foreach (var registration in GetFrotasRegistrations())
                yield return registration;
            foreach (var registration in GetImplementosRegistrations())
                yield return registration;
            // The planning groups are placed in pairs: each main group is directly followed by its
            // FrentesTrabalho link group. The exception is Planejamentos, which has Motoristas in
            // between.
            foreach (var registration in GetMicroPlanejamentosRegistrations())
                yield return registration;
            foreach (var registration in GetFrentesTrabalhoMicroPlanejamentoRegistrations())
                yield return registration;
            // The contract groups run Estrategicos, Taticos, Operacionais, and Missoes follows
            // them, before the activity-side groups.
            foreach (var registration in GetContratosEstrategicosRegistrations())
                yield return registration;
            foreach (var registration in GetContratosTaticosRegistrations())
                yield return registration;
            foreach (var registration in GetContratosOperacionaisRegistrations())
                yield return registration;
            foreach (var registration in GetMissoesRegistrations())
                yield return registration;
            foreach (var registration in GetOperacoesRegistrations())
                yield return registration;
            foreach (var registration in GetImplementosOperacaoRegistrations())
                yield return registration;
            foreach (var registration in GetTiposImplementoAtividadeRegistrations())
                yield return registration;
            foreach (var registration in GetFrotasAtividadeRegistrations())
                yield return registration;
            foreach (var registration in GetReceitasOperacaoRegistrations())
                yield return registration;
            foreach (var registration in GetOrdensServicoRegistrations())
                yield return registration;
            foreach (var registration in GetFrentesTrabalhoOrdemServicoRegistrations())
                yield return registration;
            // Pessoas contributes ten registrations here, positions 124 to 133, counted from the
            // 123 yielded by the groups above.
            foreach (var registration in GetPessoasRegistrations())
                yield return registration;
            foreach (var registration in GetPlanejamentosRegistrations())
                yield return registration;
            foreach (var registration in GetMotoristasRegistrations())
                yield return registration;
            foreach (var registration in GetFrentesTrabalhoPlanejamentoRegistrations())
                yield return registration;
            foreach (var registration in GetProdutosRegistrations())
                yield return registration;
            foreach (var registration in GetReceitasContratoOperacionalRegistrations())
                yield return registration;
            foreach (var registration in GetReceitasMissaoRegistrations())
                yield return registration;
            foreach (var registration in GetReceitasRegistrations())
                yield return registration;
            foreach (var registration in GetTalhoesRegistrations())
                yield return registration;
            foreach (var registration in GetTiposAtividadeRegistrations())
                yield return registration;
            foreach (var registration in GetEventosAlarmeRegistrations())
                yield return registration;
            foreach (var registration in GetEventosGastoRegistrations())
                yield return registration;
            foreach (var registration in GetEventosManutencaoRegistrations())
                yield return registration;
            foreach (var registration in GetEventosOcupacaoRegistrations())
                yield return registration;
            foreach (var registration in GetEventosSensorRegistrations())
                yield return registration;
            foreach (var registration in GetTiposImplementoRegistrations())
                yield return registration;
            foreach (var registration in GetTiposProdutoRegistrations())
                yield return registration;
            foreach (var registration in GetTurnosRegistrations())
                yield return registration;
            // Veiculos adds the largest group, eleven registrations, bringing the running total
            // from 212 to 223 before the checklist groups start.
            foreach (var registration in GetVeiculosRegistrations())
                yield return registration;
            // Each checklist group is followed by its items group, first for Implemento and then
            // for Veiculo.
            foreach (var registration in GetChecklistsImplementoRegistrations())
                yield return registration;
            foreach (var registration in GetItensChecklistImplementoRegistrations())
                yield return registration;
            foreach (var registration in GetChecklistsVeiculoRegistrations())
                yield return registration;
            foreach (var registration in GetItensChecklistVeiculoRegistrations())
                yield return registration;
            // From here to the sensor groups, the blocks cover the ModuloConfiguracaoOperacao
            // namespaces. The chain runs configuration, product application, its sections,
            // controllers, controller sections, then four sensor groups.
            foreach (var registration in GetConfiguracoesOperacaoRegistrations())
                yield return registration;
            foreach (var registration in GetProdutosAplicacaoRegistrations())
                yield return registration;
            foreach (var registration in GetSecoesProdutoAplicacaoRegistrations())
                yield return registration;
            foreach (var registration in GetControladoresRegistrations())
                yield return registration;
            foreach (var registration in GetSecoesControladorRegistrations())
                yield return registration;
            foreach (var registration in GetSensoresConfiguracaoOperacaoRegistrations())
                yield return registration;
            foreach (var registration in GetSensoresProdutoAplicacaoRegistrations())
                yield return registration;
            foreach (var registration in GetSensoresSecaoProdutoAplicacaoRegistrations())
                yield return registration;
            foreach (var registration in GetSensoresControladorRegistrations())
                yield return registration;
            // Versionamento is yielded last, so its three registrations, including
            // EstruturaDeDados, close the sequence at positions 270 to 272.
            foreach (var registration in GetVersionamentoRegistrations())
                yield return registration;
        }
    }
}
