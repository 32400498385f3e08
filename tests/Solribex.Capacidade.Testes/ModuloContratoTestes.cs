/*
 * Drives the contract module end to end through the shared test database by sending commands and
 * comparing the returned event lists with expected records. Superiores builds a fixed block of
 * eight parent records from a numeric base, and Contratos stacks one strategic, one tactical and
 * one operational contract on that block. Every test first calls one of them and then addresses
 * records by base plus offset. The tests take each contract kind and the operational contract
 * recipe through registration, single-field and combined updates, blocked removals and final
 * removal. They then check the refusals for duplicate names, missing parents, reversed dates and
 * absent records.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using static Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados.StatusContrato;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Classes in the same xUnit collection share one BancoTeste fixture instance, so each test
    /// here works in its own block of identities (130000, 130100 up to 130800) to keep its records
    /// apart from every other test's records.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloContratoTestes(BancoTeste banco)
    {
        /// <summary>
        /// Fixed UTC dates let expected events be built from the same values that were sent;
        /// Janeiro falls before Junho, which the reversed-date refusals below depend on.
        /// </summary>
        private static readonly DateTime Janeiro = new(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static readonly DateTime Junho = new(2026, 6, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>From base on: an app, an activity type, an activity, an operation, a plan, a micro-plan, a service order and a recipe.</summary>
        internal static async Task Superiores(BancoTeste banco, int b)
        {
            // The offsets form two chains plus a loose recipe. The first chain is app b, type b+1,
            // activity b+2 under type b+1 and app b, and operation b+3 under activity b+2. The
            // second is plan b+4, micro-plan b+5 under it and service order b+6 under that. For b
            // = 130000 the operation is 130003 and the service order 130006. Each line references
            // identities made by earlier lines, so the order must stay.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(b, $"Aplicativo {b}"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(b + 1, $"Tipo {b}"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(b + 2, b + 1, $"Atividade {b}", b));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(b + 3, b + 2, $"Operação {b}", null, null));
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(b + 4, $"Planejamento {b}"));
            await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(b + 5, b + 4, $"Micro {b}", null));
            await banco.Enviar(new CadastrarOrdemServicoComIdentidade(b + 6, b + 5, $"Ordem {b}", null));
            // The recipe has no parent here and takes an empty collection; offset 7 is what an
            // operational contract recipe later points at.
            await banco.Enviar(new CadastrarReceitaComIdentidade(b + 7, $"Receita {b}", []));
        }

        /// <summary>The strategic, tactical and operational contracts over the superiors from base on.</summary>
        internal static async Task Contratos(BancoTeste banco, int b)
        {
            // Each contract is keyed by one level of the planning chain paired with the matching
            // level of the activity chain: strategic on (plan b+4, type b+1), tactical on
            // (micro-plan b+5, activity b+2) and operational on (service order b+6, operation
            // b+3). They are sent top-down because the refusal tests show a tactical or
            // operational contract is refused without the contract one level up.
            await Superiores(banco, b);
            // Names carry the base, for example "Estratégico 130400" for b = 130400, which the
            // duplicate-name tests send again.
            await banco.Enviar(new CadastrarContratoEstrategico(b + 4, b + 1, $"Estratégico {b}", null, null, Aberto));
            await banco.Enviar(new CadastrarContratoTatico(b + 5, b + 2, $"Tático {b}", null, null, Aberto));
            // Dates start as null and the final null is the application map, so later date and map
            // changes start from empty values.
            await banco.Enviar(new CadastrarContratoOperacional(b + 6, b + 3, $"Operacional {b}", null, null, Aberto, null));
        }

        [Fact]
        public async Task ContratoEstrategicoECadastradoAlteradoEDescadastrado()
        {
            // Only the parents are built here; the contract is registered inside the next
            // assertion so its creation event can be checked, and Assert.Single also checks that
            // exactly one event comes back.
            await Superiores(banco, 130000);
            Assert.Equal(new ContratoEstrategicoCadastrado(130004, 130001, "Estratégico Um", Janeiro, null, Aberto),
                Assert.Single(await banco.Enviar(new CadastrarContratoEstrategico(130004, 130001, "Estratégico Um", Janeiro, null, Aberto))));
            Assert.Equal(new NomeContratoEstrategicoAlterado(130004, 130001, "Estratégico Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeContratoEstrategico(130004, 130001, "Estratégico Dois"))));
            Assert.Equal(new DatasContratoEstrategicoAlterado(130004, 130001, Junho, Junho),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoEstrategico(130004, 130001, Junho, Junho))));
            Assert.Equal(new StatusContratoEstrategicoAlterado(130004, 130001, Encerrado),
                Assert.Single(await banco.Enviar(new AlterarStatusContratoEstrategico(130004, 130001, Encerrado))));
            // Every field differs from the stored state: the name goes from Estratégico Dois to
            // null, the dates from (Junho, Junho) to (Janeiro, null) and the status from Encerrado
            // to Aberto. Three events are therefore expected, in the order name, dates, status.
            Assert.Equal([new NomeContratoEstrategicoAlterado(130004, 130001, null), new DatasContratoEstrategicoAlterado(130004, 130001, Janeiro, null),
                    new StatusContratoEstrategicoAlterado(130004, 130001, Aberto)],
                await banco.Enviar(new AlterarContratoEstrategico(130004, 130001, null, Janeiro, null, Aberto)));
            // The same combined update sent again changes nothing, so an empty list is expected:
            // unchanged values produce no event.
            Assert.Empty(await banco.Enviar(new AlterarContratoEstrategico(130004, 130001, null, Janeiro, null, Aberto)));

            // While the contract exists, its plan 130004 and activity type 130001 cannot be
            // removed; these refusal events carry only the parent's identity.
            Assert.Equal(new NaoPermitidoDescadastrarPlanejamentoComSubordinados(130004), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(130004))));
            Assert.Equal(new NaoPermitidoDescadastrarTipoAtividadeComSubordinados(130001), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(130001))));
            // The removal event carries the contract's last state, including the null name and the
            // Janeiro start set by the combined update.
            Assert.Equal(new ContratoEstrategicoDescadastrado(130004, 130001, null, Janeiro, null, Aberto),
                Assert.Single(await banco.Enviar(new DescadastrarContratoEstrategico(130004, 130001))));
        }

        [Fact]
        public async Task ContratoTaticoECadastradoAlteradoEDescadastrado()
        {
            await Superiores(banco, 130100);
            // The tactical contract needs a strategic one over the plan and type above its
            // micro-plan and activity, so that one is registered with only its keys and status.
            await banco.Enviar(new CadastrarContratoEstrategico(130104, 130101, null, null, null, Aberto));
            Assert.Equal(new ContratoTaticoCadastrado(130105, 130102, "Tático Um", null, Junho, Fechado),
                Assert.Single(await banco.Enviar(new CadastrarContratoTatico(130105, 130102, "Tático Um", null, Junho, Fechado))));
            Assert.Equal(new NomeContratoTaticoAlterado(130105, 130102, "Tático Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeContratoTatico(130105, 130102, "Tático Dois"))));
            Assert.Equal(new DatasContratoTaticoAlterado(130105, 130102, Janeiro, Junho.AddDays(1)),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoTatico(130105, 130102, Janeiro, Junho.AddDays(1)))));
            Assert.Equal(new StatusContratoTaticoAlterado(130105, 130102, Aberto), Assert.Single(await banco.Enviar(new AlterarStatusContratoTatico(130105, 130102, Aberto))));
            // The dates are sent unchanged (Janeiro and Junho plus one day), so only the name and
            // status events come back; unchanged fields are left out of the combined result.
            Assert.Equal([new NomeContratoTaticoAlterado(130105, 130102, "Tático Três"), new StatusContratoTaticoAlterado(130105, 130102, Fechado)],
                await banco.Enviar(new AlterarContratoTatico(130105, 130102, "Tático Três", Janeiro, Junho.AddDays(1), Fechado)));

            // Unlike the plan and type refusals, this refusal carries the whole state of the
            // strategic contract, here with a null name and null dates.
            Assert.Equal(new NaoPermitidoDescadastrarContratoEstrategicoComSubordinados(130104, 130101, null, null, null, Aberto),
                Assert.Single(await banco.Enviar(new DescadastrarContratoEstrategico(130104, 130101))));
            Assert.Equal(new NaoPermitidoDescadastrarMicroPlanejamentoComSubordinados(130105), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(130105))));
            Assert.Equal(new NaoPermitidoDescadastrarAtividadeComSubordinados(130102), Assert.Single(await banco.Enviar(new DescadastrarAtividade(130102))));
            Assert.Equal(new ContratoTaticoDescadastrado(130105, 130102, "Tático Três", Janeiro, Junho.AddDays(1), Fechado),
                Assert.Single(await banco.Enviar(new DescadastrarContratoTatico(130105, 130102))));
        }

        [Fact]
        public async Task ContratoOperacionalECadastradoAlteradoEDescadastrado()
        {
            await Superiores(banco, 130200);
            await banco.Enviar(new CadastrarContratoEstrategico(130204, 130201, null, null, null, Aberto));
            await banco.Enviar(new CadastrarContratoTatico(130205, 130202, null, null, null, Aberto));
            // The last argument is the application map, carried through to the creation event
            // unchanged.
            Assert.Equal(new ContratoOperacionalCadastrado(130206, 130203, "Operacional Um", Janeiro, Junho, Aberto, "mapa 1"),
                Assert.Single(await banco.Enviar(new CadastrarContratoOperacional(130206, 130203, "Operacional Um", Janeiro, Junho, Aberto, "mapa 1"))));
            Assert.Equal(new NomeContratoOperacionalAlterado(130206, 130203, "Operacional Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeContratoOperacional(130206, 130203, "Operacional Dois"))));
            // Clearing both dates to null is accepted and reported as an event with two nulls.
            Assert.Equal(new DatasContratoOperacionalAlterado(130206, 130203, null, null),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoOperacional(130206, 130203, null, null))));
            Assert.Equal(new StatusContratoOperacionalAlterado(130206, 130203, Fechado),
                Assert.Single(await banco.Enviar(new AlterarStatusContratoOperacional(130206, 130203, Fechado))));
            Assert.Equal(new MapaAplicacaoContratoOperacionalAlterado(130206, 130203, "mapa 2"),
                Assert.Single(await banco.Enviar(new AlterarMapaAplicacaoContratoOperacional(130206, 130203, "mapa 2"))));
            // The name "Operacional Dois" and the null dates match the stored state, so only
            // status Fechado to Aberto and map "mapa 2" to null change, giving two events in that
            // order.
            Assert.Equal([new StatusContratoOperacionalAlterado(130206, 130203, Aberto), new MapaAplicacaoContratoOperacionalAlterado(130206, 130203, null)],
                await banco.Enviar(new AlterarContratoOperacional(130206, 130203, "Operacional Dois", null, null, Aberto, null)));

            // The tactical contract above is blocked, and so are the service order 130206 and
            // operation 130203 that the operational contract hangs on.
            Assert.Equal(new NaoPermitidoDescadastrarContratoTaticoComSubordinados(130205, 130202),
                Assert.Single(await banco.Enviar(new DescadastrarContratoTatico(130205, 130202))));
            Assert.Equal(new NaoPermitidoDescadastrarOrdemServicoComSubordinados(130206), Assert.Single(await banco.Enviar(new DescadastrarOrdemServico(130206))));
            Assert.Equal(new NaoPermitidoDescadastrarOperacaoComSubordinados(130203), Assert.Single(await banco.Enviar(new DescadastrarOperacao(130203))));
            Assert.Equal(new ContratoOperacionalDescadastrado(130206, 130203, "Operacional Dois", null, null, Aberto, null),
                Assert.Single(await banco.Enviar(new DescadastrarContratoOperacional(130206, 130203))));
        }

        [Fact]
        public async Task ContratosGuardamSoADataFimAlterada()
        {
            // All three contracts come from Contratos with null dates; the test then sends only an
            // end date to each.
            await Contratos(banco, 130800);
            // With the start left null, only the end date Junho is stored; the removal events
            // below confirm a null start and a Junho end for all three contracts.
            Assert.Equal(new DatasContratoOperacionalAlterado(130806, 130803, null, Junho),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoOperacional(130806, 130803, null, Junho))));
            Assert.Equal(new DatasContratoTaticoAlterado(130805, 130802, null, Junho),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoTatico(130805, 130802, null, Junho))));
            Assert.Equal(new DatasContratoEstrategicoAlterado(130804, 130801, null, Junho),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoEstrategico(130804, 130801, null, Junho))));

            // Removal runs from operational to strategic because each contract level refuses
            // removal while the level below still exists.
            Assert.Equal(new ContratoOperacionalDescadastrado(130806, 130803, "Operacional 130800", null, Junho, Aberto, null),
                Assert.Single(await banco.Enviar(new DescadastrarContratoOperacional(130806, 130803))));
            Assert.Equal(new ContratoTaticoDescadastrado(130805, 130802, "Tático 130800", null, Junho, Aberto),
                Assert.Single(await banco.Enviar(new DescadastrarContratoTatico(130805, 130802))));
            Assert.Equal(new ContratoEstrategicoDescadastrado(130804, 130801, "Estratégico 130800", null, Junho, Aberto),
                Assert.Single(await banco.Enviar(new DescadastrarContratoEstrategico(130804, 130801))));
        }

        [Fact]
        public async Task ReceitaContratoOperacionalECadastradaAlteradaEDescadastrada()
        {
            await Contratos(banco, 130300);
            // The command takes the controller number before the dosage per hectare and the
            // product total (2, 1.5f, null), while the event lists dosage, total, controller
            // (1.5f, null, 2). The keys are recipe 130307, service order 130306 and operation
            // 130303.
            Assert.Equal(new ReceitaContratoOperacionalCadastrada(130307, 130306, 130303, 1.5f, null, 2),
                Assert.Single(await banco.Enviar(new CadastrarReceitaContratoOperacional(130307, 130306, 130303, 2, 1.5f, null))));
            Assert.Equal(new DosagemHectareReceitaContratoOperacionalAlterado(130307, 130306, 130303, 2.5f),
                Assert.Single(await banco.Enviar(new AlterarDosagemHectareReceitaContratoOperacional(130307, 130306, 130303, 2.5f))));
            Assert.Equal(new TotalProdutoReceitaContratoOperacionalAlterado(130307, 130306, 130303, 100f),
                Assert.Single(await banco.Enviar(new AlterarTotalProdutoReceitaContratoOperacional(130307, 130306, 130303, 100f))));
            Assert.Equal(new NumeroControladorReceitaContratoOperacionalAlterado(130307, 130306, 130303, 3),
                Assert.Single(await banco.Enviar(new AlterarNumeroControladorReceitaContratoOperacional(130307, 130306, 130303, 3))));
            // Dosage goes from 2.5 to 0.1 and the controller from 3 to null while the total stays
            // at 100, so two events come back and the repeat below yields none.
            Assert.Equal([new DosagemHectareReceitaContratoOperacionalAlterado(130307, 130306, 130303, 0.1f),
                    new NumeroControladorReceitaContratoOperacionalAlterado(130307, 130306, 130303, null)],
                await banco.Enviar(new AlterarReceitaContratoOperacional(130307, 130306, 130303, 0.1f, 100f, null)));
            Assert.Empty(await banco.Enviar(new AlterarReceitaContratoOperacional(130307, 130306, 130303, 0.1f, 100f, null)));

            // The recipe link blocks removal of both its operational contract and the recipe
            // 130307 itself.
            Assert.Equal(new NaoPermitidoDescadastrarContratoOperacionalComSubordinados(130306, 130303),
                Assert.Single(await banco.Enviar(new DescadastrarContratoOperacional(130306, 130303))));
            Assert.Equal(new NaoPermitidoDescadastrarReceitaComSubordinados(130307), Assert.Single(await banco.Enviar(new DescadastrarReceita(130307))));
            Assert.Equal(new ReceitaContratoOperacionalDescadastrada(130307, 130306, 130303, 0.1f, 100f, null),
                Assert.Single(await banco.Enviar(new DescadastrarReceitaContratoOperacional(130307, 130306, 130303))));
        }

        [Fact]
        public async Task ContratoEstrategicoRecusaNomeSuperioresDatasEAusente()
        {
            await Contratos(banco, 130400);
            // The name registered by Contratos is refused even on the same key pair; the expected
            // event is the duplicate-name refusal and no other.
            Assert.Equal(new NomeContratoEstrategicoJaExiste("Estratégico 130400"),
                Assert.Single(await banco.Enviar(new CadastrarContratoEstrategico(130404, 130401, "Estratégico 130400", null, null, Aberto))));
            // No test block here creates identity 139999, so it serves as a missing parent: a
            // missing type and a missing plan each give their own not-found event.
            Assert.Equal(new TipoAtividadeNaoEncontrada(139999), Assert.Single(await banco.Enviar(new CadastrarContratoEstrategico(130404, 139999, null, null, null, Aberto))));
            Assert.Equal(new PlanejamentoNaoEncontrado(139999), Assert.Single(await banco.Enviar(new CadastrarContratoEstrategico(139999, 130401, null, null, null, Aberto))));
            // A second type allows a second strategic contract on plan 130404 with no name.
            // Renaming it to the first contract's name is refused, so names clash across contracts
            // with different keys.
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(130408, "Tipo Outro 130400"));
            await banco.Enviar(new CadastrarContratoEstrategico(130404, 130408, null, null, null, Aberto));
            Assert.Equal(new NomeContratoEstrategicoJaExiste("Estratégico 130400"),
                Assert.Single(await banco.Enviar(new AlterarNomeContratoEstrategico(130404, 130408, "Estratégico 130400"))));
            // The end Janeiro falls before the start Junho, so the date change is refused and the
            // event repeats both values in the order sent.
            Assert.Equal(new NaoPermitidaDataFimMenorDataFimContratoEntrategico(130404, 130401, Junho, Janeiro),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoEstrategico(130404, 130401, Junho, Janeiro))));

            // Plan 130404 exists but no contract pairs it with type 139999, so every update and
            // the removal expect the same not-found event carrying both keys.
            var ausente = new ContratoEstrategicoNaoEncontrado(130404, 139999);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNomeContratoEstrategico(130404, 139999, "Estratégico Nenhum"))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDatasContratoEstrategico(130404, 139999, null, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarStatusContratoEstrategico(130404, 139999, Aberto))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarContratoEstrategico(130404, 139999))));
        }

        [Fact]
        public async Task ContratoTaticoRecusaNomeSuperioresDatasEAusente()
        {
            await Contratos(banco, 130500);
            Assert.Equal(new NomeContratoTaticoJaExiste("Tático 130500"),
                Assert.Single(await banco.Enviar(new CadastrarContratoTatico(130505, 130502, "Tático 130500", null, null, Aberto))));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(130508, "Tipo Outro 130500"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(130509, 130508, "Atividade de Outro Tipo", 130500));
            // Micro-plan 130505 sits under plan 130504, and activity 130509 sits under the new
            // type 130508. No strategic contract pairs those two, so the refusal names (130504,
            // 130508).
            Assert.Equal(new ContratoEstrategicoNaoEncontrado(130504, 130508),
                Assert.Single(await banco.Enviar(new CadastrarContratoTatico(130505, 130509, null, null, null, Aberto))));
            Assert.Equal(new AtividadeNaoEncontrada(139999), Assert.Single(await banco.Enviar(new CadastrarContratoTatico(130505, 139999, null, null, null, Aberto))));
            Assert.Equal(new MicroPlanejamentoNaoEncontrado(139999), Assert.Single(await banco.Enviar(new CadastrarContratoTatico(139999, 130502, null, null, null, Aberto))));
            Assert.Equal(new NaoPermitidaDataFimMenorDataFimContratoTatico(130505, 130502, Junho, Janeiro),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoTatico(130505, 130502, Junho, Janeiro))));

            var ausente = new ContratoTaticoNaoEncontrado(130505, 139999);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNomeContratoTatico(130505, 139999, "Tático Nenhum"))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDatasContratoTatico(130505, 139999, null, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarStatusContratoTatico(130505, 139999, Aberto))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarContratoTatico(130505, 139999))));
        }

        [Fact]
        public async Task ContratoOperacionalRecusaNomeSuperioresDatasEAusente()
        {
            await Contratos(banco, 130600);
            Assert.Equal(new NomeContratoOperacionalJaExiste("Operacional 130600"),
                Assert.Single(await banco.Enviar(new CadastrarContratoOperacional(130606, 130603, "Operacional 130600", null, null, Aberto, null))));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(130609, 130601, "Atividade Outra 130600", 130600));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(130610, 130609, "Operação de Outra Atividade", null, null));
            // Service order 130606 sits under micro-plan 130605, and operation 130610 sits under
            // the new activity 130609. No tactical contract pairs those, so the refusal names
            // (130605, 130609).
            Assert.Equal(new ContratoTaticoNaoEncontrado(130605, 130609),
                Assert.Single(await banco.Enviar(new CadastrarContratoOperacional(130606, 130610, null, null, null, Aberto, null))));
            Assert.Equal(new OperacaoNaoEncontrada(139999), Assert.Single(await banco.Enviar(new CadastrarContratoOperacional(130606, 139999, null, null, null, Aberto, null))));
            Assert.Equal(new OrdemServicoNaoEncontrada(139999), Assert.Single(await banco.Enviar(new CadastrarContratoOperacional(139999, 130603, null, null, null, Aberto, null))));
            // Operation 130608 is under activity 130602, which does have a tactical contract above
            // it. The second operational contract on (130606, 130608) is therefore accepted and
            // used for the rename clash.
            await banco.Enviar(new CadastrarOperacaoComIdentidade(130608, 130602, "Operação Outra 130600", null, null));
            await banco.Enviar(new CadastrarContratoOperacional(130606, 130608, null, null, null, Aberto, null));
            Assert.Equal(new NomeContratoOperacionalJaExiste("Operacional 130600"),
                Assert.Single(await banco.Enviar(new AlterarNomeContratoOperacional(130606, 130608, "Operacional 130600"))));
            Assert.Equal(new NaoPermitidaDataFimMenorDataFimContratoOperacional(130606, 130603, Junho, Janeiro),
                Assert.Single(await banco.Enviar(new AlterarDatasContratoOperacional(130606, 130603, Junho, Janeiro))));

            var ausente = new ContratoOperacionalNaoEncontrado(130606, 139999);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNomeContratoOperacional(130606, 139999, "Operacional Nenhum"))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDatasContratoOperacional(130606, 139999, null, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarStatusContratoOperacional(130606, 139999, Aberto))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarMapaAplicacaoContratoOperacional(130606, 139999, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarContratoOperacional(130606, 139999))));
        }

        [Fact]
        public async Task ReceitaContratoOperacionalRecusaSuperioresEAusente()
        {
            await Contratos(banco, 130700);
            // A missing recipe gives an event naming only the recipe, while a missing operational
            // contract gives one naming the service order and operation pair.
            Assert.Equal(new ReceitaNaoEncontrada(139999), Assert.Single(await banco.Enviar(new CadastrarReceitaContratoOperacional(139999, 130706, 130703, null, null, null))));
            Assert.Equal(new ContratoOperacionalNaoEncontrado(130706, 139999),
                Assert.Single(await banco.Enviar(new CadastrarReceitaContratoOperacional(130707, 130706, 139999, null, null, null))));

            // Recipe 130707 and the operational contract exist, but no recipe link was registered
            // between them, so every update and the removal expect the same not-found event.
            var ausente = new ReceitaContratoOperacionalNaoEncontrada(130707, 130706, 130703);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDosagemHectareReceitaContratoOperacional(130707, 130706, 130703, 1f))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarTotalProdutoReceitaContratoOperacional(130707, 130706, 130703, 1f))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNumeroControladorReceitaContratoOperacional(130707, 130706, 130703, 1))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarReceitaContratoOperacional(130707, 130706, 130703))));
        }
    }
}
