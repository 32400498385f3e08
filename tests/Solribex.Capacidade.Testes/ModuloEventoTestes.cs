/*
 * Exercises the event catalogue of five families (Alarme, Gasto, Manutencao, Ocupacao, Sensor)
 * through banco.Enviar, which takes a command and returns the list of events it produced. Every
 * family follows the same lifecycle: register a type, rename it, register events under it, change
 * an event as a whole, try to remove the type while events still hang under it, then remove the
 * events and finally the type. Two helpers narrow the result: Um demands exactly one event, and
 * Nomes reduces the list to type names so their order can be compared. The refusal tests fix
 * identities in the 80000 range, and the event refusals register their events under the types that
 * the type refusals created.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel with one another. The BancoTeste
    /// arrives through the primary constructor, and records persist across calls, so each test
    /// picks its own identities and names.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloEventoTestes(BancoTeste banco)
    {
        /// <summary>
        /// Assert.Single fails the test unless the command yields exactly one event, so every Um
        /// call also checks that no extra event came along. It returns that event for comparison or
        /// for Assert.IsType.
        /// </summary>
        private async Task<EventMessage> Um(Command comando) => Assert.Single(await banco.Enviar(comando));

        /// <summary>
        /// Keeps the order in which Enviar returned the events. Comparing the result with a string
        /// array checks which changes fired and in what sequence, without building each event's
        /// values.
        /// </summary>
        private async Task<IEnumerable<string>> Nomes(Command comando) => (await banco.Enviar(comando)).Select(evento => evento.GetType().Name);

        [Fact]
        public async Task AlarmeTipoEEventoSaoCadastradosAlteradosEDescadastrados()
        {
            // The type is registered without an identity, so the identity it gets is read back
            // from TipoEventoAlarmeCadastrado and reused in every later step.
            var tipo = Assert.IsType<TipoEventoAlarmeCadastrado>(await Um(new CadastrarTipoEventoAlarme("Alarme Um"))).Identidade;
            Assert.Equal(new NomeTipoEventoAlarmeAlterado(tipo, "Alarme Dois"), await Um(new AlterarNomeTipoEventoAlarme(tipo, "Alarme Dois")));
            // 80010 is fixed as the identity. The expected event holds only identity, type and
            // name, so the Percentual unit and the 1.5f default value are only shown indirectly,
            // when they later change.
            Assert.Equal(new EventoAlarmeCadastrado(80010, tipo, "Alarme Calor"),
                await Um(new CadastrarEventoAlarmeComIdentidade(80010, tipo, "Alarme Calor", UnidadeMedida.Percentual, 1.5f)));
            // A second event, with a null default value, sits under the same type, so the type has
            // two dependants until both are removed at the end.
            var evento = Assert.IsType<EventoAlarmeCadastrado>(await Um(new CadastrarEventoAlarme(tipo, "Alarme Frio", UnidadeMedida.Unidade, null))).Identidade;

            // All three fields differ from what was registered (name, 1.5f to 2.5f, Percentual to
            // Hora). AlterarEventoAlarme therefore yields one event per field, in the order name,
            // default value, unit.
            Assert.Equal(["NomeEventoAlarmeAlterado", "ValorPadraoEventoAlarmeAlterado", "UnidadeMedidaEventoAlarmeAlterada"],
                await Nomes(new AlterarEventoAlarme(80010, "Alarme Fogo", 2.5f, UnidadeMedida.Hora)));
            // Sending the same values again yields an empty list, because a field only produces an
            // event when its new value differs from the stored one.
            Assert.Empty(await banco.Enviar(new AlterarEventoAlarme(80010, "Alarme Fogo", 2.5f, UnidadeMedida.Hora)));

            // Removal of the type is refused while event 80010 and the generated event still
            // reference it. The refusal comes back as an event, not as an exception.
            Assert.Equal(new NaoPermitidoDescadastrarTipoEventoAlarmeComSubordinados(tipo), await Um(new DescadastrarTipoEventoAlarme(tipo)));
            Assert.Equal(new EventoAlarmeDescadastrado(80010), await Um(new DescadastrarEventoAlarme(80010)));
            Assert.Equal(new EventoAlarmeDescadastrado(evento), await Um(new DescadastrarEventoAlarme(evento)));
            // With both events gone the same removal now succeeds, so these four steps must stay
            // in this order.
            Assert.Equal(new TipoEventoAlarmeDescadastrado(tipo), await Um(new DescadastrarTipoEventoAlarme(tipo)));
        }

        [Fact]
        public async Task GastoTipoEEventoSaoCadastradosAlteradosEDescadastrados()
        {
            // Same lifecycle as Alarme, with a single event registered under a fixed identity.
            var tipo = Assert.IsType<TipoEventoGastoCadastrado>(await Um(new CadastrarTipoEventoGasto("Gasto Um"))).Identidade;
            Assert.Equal(new NomeTipoEventoGastoAlterado(tipo, "Gasto Dois"), await Um(new AlterarNomeTipoEventoGasto(tipo, "Gasto Dois")));
            Assert.Equal(new EventoGastoCadastrado(80110, tipo, "Gasto Diesel"),
                await Um(new CadastrarEventoGastoComIdentidade(80110, tipo, "Gasto Diesel", UnidadeMedida.Litro, 3f)));

            // The default value goes from 3f to null and still counts as a change, so
            // ValorPadraoEventoGastoAlterado is expected. The new name and the move from Litro to
            // Real give the other two events.
            Assert.Equal(["NomeEventoGastoAlterado", "ValorPadraoEventoGastoAlterado", "UnidadeMedidaEventoGastoAlterada"],
                await Nomes(new AlterarEventoGasto(80110, "Gasto Óleo", null, UnidadeMedida.Real)));
            Assert.Empty(await banco.Enviar(new AlterarEventoGasto(80110, "Gasto Óleo", null, UnidadeMedida.Real)));

            // Only event 80110 hangs under this type, so one removal is enough before the type can
            // go.
            Assert.Equal(new NaoPermitidoDescadastrarTipoEventoGastoComSubordinados(tipo), await Um(new DescadastrarTipoEventoGasto(tipo)));
            Assert.Equal(new EventoGastoDescadastrado(80110), await Um(new DescadastrarEventoGasto(80110)));
            Assert.Equal(new TipoEventoGastoDescadastrado(tipo), await Um(new DescadastrarTipoEventoGasto(tipo)));
        }

        [Fact]
        public async Task ManutencaoTipoEEventoSaoCadastradosAlteradosEDescadastrados()
        {
            var tipo = Assert.IsType<TipoEventoManutencaoCadastrado>(await Um(new CadastrarTipoEventoManutencao("Manutenção Um"))).Identidade;
            Assert.Equal(new NomeTipoEventoManutencaoAlterado(tipo, "Manutenção Dois"), await Um(new AlterarNomeTipoEventoManutencao(tipo, "Manutenção Dois")));
            // The event gets a generated identity, read from EventoManutencaoCadastrado and passed
            // to every later command on it.
            var evento = Assert.IsType<EventoManutencaoCadastrado>(
                await Um(new CadastrarEventoManutencao(tipo, "Manutenção Pneu", UnidadeMedida.Unidade, 4f))).Identidade;

            // The new name, 4f to 1f, and Unidade to Hora give all three change events.
            Assert.Equal(["NomeEventoManutencaoAlterado", "ValorPadraoEventoManutencaoAlterado", "UnidadeMedidaEventoManutencaoAlterada"],
                await Nomes(new AlterarEventoManutencao(evento, "Manutenção Motor", 1f, UnidadeMedida.Hora)));
            Assert.Empty(await banco.Enviar(new AlterarEventoManutencao(evento, "Manutenção Motor", 1f, UnidadeMedida.Hora)));

            Assert.Equal(new NaoPermitidoDescadastrarTipoEventoManutencaoComSubordinados(tipo), await Um(new DescadastrarTipoEventoManutencao(tipo)));
            Assert.Equal(new EventoManutencaoDescadastrado(evento), await Um(new DescadastrarEventoManutencao(evento)));
            Assert.Equal(new TipoEventoManutencaoDescadastrado(tipo), await Um(new DescadastrarTipoEventoManutencao(tipo)));
        }

        [Fact]
        public async Task OcupacaoTipoEEventoSaoCadastradosAlteradosEDescadastrados()
        {
            // Ocupacao types take a third argument, a classification, which starts at 0 here. The
            // fixed identity 80300 lets later commands name the type directly.
            Assert.Equal(new TipoEventoOcupacaoCadastrado(80300, "Ocupação Um", 0), await Um(new CadastrarTipoEventoOcupacaoComIdentidade(80300, "Ocupação Um", 0)));
            Assert.Equal(new NomeTipoEventoOcupacaoAlterado(80300, "Ocupação Dois"), await Um(new AlterarNomeTipoEventoOcupacao(80300, "Ocupação Dois")));
            Assert.Equal(new ClassificacaoTipoEventoOcupacaoAlterada(80300, 1), await Um(new AlterarClassificacaoTipoEventoOcupacao(80300, 1)));
            // The classification is already 1, so repeating the change produces no event.
            Assert.Empty(await banco.Enviar(new AlterarClassificacaoTipoEventoOcupacao(80300, 1)));
            // Ocupacao events take no default value, only type, name and unit. The next line
            // checks that the event carries type 80300 and Hectare back.
            var evento = Assert.IsType<EventoOcupacaoCadastrado>(await Um(new CadastrarEventoOcupacao(80300, "Ocupação Plantio", UnidadeMedida.Hectare)));
            Assert.Equal((80300, UnidadeMedida.Hectare), (evento.IdentidadeTipo, evento.UnidadeMedida));

            // With no default value to change, the combined change yields two events: name, then
            // unit.
            Assert.Equal(["NomeEventoOcupacaoAlterado", "UnidadeMedidaEventoOcupacaoAlterada"],
                await Nomes(new AlterarEventoOcupacao(evento.Identidade, "Ocupação Colheita", UnidadeMedida.Hora)));
            Assert.Empty(await banco.Enviar(new AlterarEventoOcupacao(evento.Identidade, "Ocupação Colheita", UnidadeMedida.Hora)));

            // Same order as the other families: the removal is refused while the event exists,
            // then the event is removed, then the type.
            Assert.Equal(new NaoPermitidoDescadastrarTipoEventoOcupacaoComSubordinados(80300), await Um(new DescadastrarTipoEventoOcupacao(80300)));
            Assert.Equal(new EventoOcupacaoDescadastrado(evento.Identidade), await Um(new DescadastrarEventoOcupacao(evento.Identidade)));
            Assert.Equal(new TipoEventoOcupacaoDescadastrado(80300), await Um(new DescadastrarTipoEventoOcupacao(80300)));
        }

        [Fact]
        public async Task SensorTipoEEventoSaoCadastradosAlteradosEDescadastrados()
        {
            var tipo = Assert.IsType<TipoEventoSensorCadastrado>(await Um(new CadastrarTipoEventoSensor("Sensor Um"))).Identidade;
            Assert.Equal(new NomeTipoEventoSensorAlterado(tipo, "Sensor Dois"), await Um(new AlterarNomeTipoEventoSensor(tipo, "Sensor Dois")));
            // The sensor event starts with a null default value.
            Assert.Equal(new EventoSensorCadastrado(80410, tipo, "Sensor Rotação"),
                await Um(new CadastrarEventoSensorComIdentidade(80410, tipo, "Sensor Rotação", UnidadeMedida.Unidade, null)));

            // Going from null to 12f counts as a default-value change, so all three events come
            // back.
            Assert.Equal(["NomeEventoSensorAlterado", "ValorPadraoEventoSensorAlterado", "UnidadeMedidaEventoSensorAlterada"],
                await Nomes(new AlterarEventoSensor(80410, "Sensor Velocidade", 12f, UnidadeMedida.Quilometro)));
            Assert.Empty(await banco.Enviar(new AlterarEventoSensor(80410, "Sensor Velocidade", 12f, UnidadeMedida.Quilometro)));

            Assert.Equal(new NaoPermitidoDescadastrarTipoEventoSensorComSubordinados(tipo), await Um(new DescadastrarTipoEventoSensor(tipo)));
            Assert.Equal(new EventoSensorDescadastrado(80410), await Um(new DescadastrarEventoSensor(80410)));
            Assert.Equal(new TipoEventoSensorDescadastrado(tipo), await Um(new DescadastrarTipoEventoSensor(tipo)));
        }

        [Fact]
        public async Task TiposEventoRecusamIdentidadeENomeQueExistemEOQueNaoEncontram()
        {
            // The fixed identities registered in this test (80000, 80100, 80101, 80200, 80301,
            // 80400) are the parent types under which the event refusal test registers its events.
            Assert.IsType<TipoEventoAlarmeCadastrado>(await Um(new CadastrarTipoEventoAlarmeComIdentidade(80000, "Alarme Dez")));
            // A second registration with an identity already taken is refused by identity, even
            // though the name differs.
            Assert.Equal(new IdentidadeTipoEventoAlarmeJaExiste(80000), await Um(new CadastrarTipoEventoAlarmeComIdentidade(80000, "Alarme Onze")));
            // A registration without an identity but with a taken name is refused by name instead.
            Assert.Equal(new NomeTipoEventoAlarmeJaExiste("Alarme Dez"), await Um(new CadastrarTipoEventoAlarme("Alarme Dez")));
            // 89999 is expected to be absent: both renaming and removing it report
            // TipoEventoAlarmeNaoEncontrado with that identity.
            Assert.Equal(new TipoEventoAlarmeNaoEncontrado(89999), await Um(new AlterarNomeTipoEventoAlarme(89999, "Alarme Nenhum")));
            Assert.Equal(new TipoEventoAlarmeNaoEncontrado(89999), await Um(new DescadastrarTipoEventoAlarme(89999)));

            Assert.IsType<TipoEventoGastoCadastrado>(await Um(new CadastrarTipoEventoGastoComIdentidade(80100, "Gasto Dez")));
            // A second Gasto type gives a record whose rename can collide with the first one.
            Assert.IsType<TipoEventoGastoCadastrado>(await Um(new CadastrarTipoEventoGastoComIdentidade(80101, "Gasto Onze")));
            Assert.Equal(new IdentidadeTipoEventoGastoJaExiste(80100), await Um(new CadastrarTipoEventoGastoComIdentidade(80100, "Gasto Doze")));
            // Renames are also checked for duplicate names, so giving 80101 the name of 80100 is
            // refused.
            Assert.Equal(new NomeTipoEventoGastoJaExiste("Gasto Dez"), await Um(new AlterarNomeTipoEventoGasto(80101, "Gasto Dez")));
            Assert.Equal(new TipoEventoGastoNaoEncontrado(89999), await Um(new AlterarNomeTipoEventoGasto(89999, "Gasto Nenhum")));
            Assert.Equal(new TipoEventoGastoNaoEncontrado(89999), await Um(new DescadastrarTipoEventoGasto(89999)));

            Assert.IsType<TipoEventoManutencaoCadastrado>(await Um(new CadastrarTipoEventoManutencaoComIdentidade(80200, "Manutenção Dez")));
            Assert.Equal(new IdentidadeTipoEventoManutencaoJaExiste(80200), await Um(new CadastrarTipoEventoManutencaoComIdentidade(80200, "Manutenção Onze")));
            Assert.Equal(new NomeTipoEventoManutencaoJaExiste("Manutenção Dez"), await Um(new CadastrarTipoEventoManutencao("Manutenção Dez")));
            Assert.Equal(new TipoEventoManutencaoNaoEncontrado(89999), await Um(new AlterarNomeTipoEventoManutencao(89999, "Manutenção Nenhuma")));
            Assert.Equal(new TipoEventoManutencaoNaoEncontrado(89999), await Um(new DescadastrarTipoEventoManutencao(89999)));

            Assert.IsType<TipoEventoOcupacaoCadastrado>(await Um(new CadastrarTipoEventoOcupacaoComIdentidade(80301, "Ocupação Dez", 0)));
            Assert.Equal(new IdentidadeTipoEventoOcupacaoJaExiste(80301), await Um(new CadastrarTipoEventoOcupacaoComIdentidade(80301, "Ocupação Onze", 0)));
            // The registration without an identity still needs a classification. It is refused by
            // name even though its classification of 1 differs from the 0 of "Ocupação Dez".
            Assert.Equal(new NomeTipoEventoOcupacaoJaExiste("Ocupação Dez"), await Um(new CadastrarTipoEventoOcupacao("Ocupação Dez", 1)));
            Assert.Equal(new TipoEventoOcupacaoNaoEncontrado(89999), await Um(new AlterarNomeTipoEventoOcupacao(89999, "Ocupação Nenhuma")));
            // The classification change also looks up the type and reports it as missing.
            Assert.Equal(new TipoEventoOcupacaoNaoEncontrado(89999), await Um(new AlterarClassificacaoTipoEventoOcupacao(89999, 1)));
            Assert.Equal(new TipoEventoOcupacaoNaoEncontrado(89999), await Um(new DescadastrarTipoEventoOcupacao(89999)));

            Assert.IsType<TipoEventoSensorCadastrado>(await Um(new CadastrarTipoEventoSensorComIdentidade(80400, "Sensor Dez")));
            Assert.Equal(new IdentidadeTipoEventoSensorJaExiste(80400), await Um(new CadastrarTipoEventoSensorComIdentidade(80400, "Sensor Onze")));
            Assert.Equal(new NomeTipoEventoSensorJaExiste("Sensor Dez"), await Um(new CadastrarTipoEventoSensor("Sensor Dez")));
            Assert.Equal(new TipoEventoSensorNaoEncontrado(89999), await Um(new AlterarNomeTipoEventoSensor(89999, "Sensor Nenhum")));
            Assert.Equal(new TipoEventoSensorNaoEncontrado(89999), await Um(new DescadastrarTipoEventoSensor(89999)));
        }

        [Fact]
        public async Task EventosRecusamIdentidadeENomeQueExistemEOQueNaoEncontram()
        {
            // Events here hang under types registered with fixed identities in the type refusal
            // test, here 80000 for Alarme, and take a null default value.
            Assert.IsType<EventoAlarmeCadastrado>(await Um(new CadastrarEventoAlarmeComIdentidade(80020, 80000, "Alarme Vinte", UnidadeMedida.Unidade, null)));
            Assert.Equal(new IdentidadeEventoAlarmeJaExiste(80020), await Um(new CadastrarEventoAlarmeComIdentidade(80020, 80000, "Alarme Trinta", UnidadeMedida.Unidade, null)));
            // Reusing the name under the same type 80000 is refused by name when no identity is
            // given.
            Assert.Equal(new NomeEventoAlarmeJaExiste("Alarme Vinte"), await Um(new CadastrarEventoAlarme(80000, "Alarme Vinte", UnidadeMedida.Unidade, null)));
            // Changing a missing event reports not-found once for each field it would change
            // (name, default value, unit). Three equal events come back, so Um cannot be used
            // here, and Enumerable.Repeat builds the expected three.
            Assert.Equal(Enumerable.Repeat(new EventoAlarmeNaoEncontrado(89999), 3), await banco.Enviar(new AlterarEventoAlarme(89999, "Alarme Nenhum", 1f, UnidadeMedida.Hora)));
            Assert.Equal(new EventoAlarmeNaoEncontrado(89999), await Um(new DescadastrarEventoAlarme(89999)));

            Assert.IsType<EventoGastoCadastrado>(await Um(new CadastrarEventoGastoComIdentidade(80120, 80100, "Gasto Vinte", UnidadeMedida.Real, null)));
            Assert.IsType<EventoGastoCadastrado>(await Um(new CadastrarEventoGastoComIdentidade(80121, 80100, "Gasto Trinta", UnidadeMedida.Real, null)));
            Assert.Equal(new IdentidadeEventoGastoJaExiste(80120), await Um(new CadastrarEventoGastoComIdentidade(80120, 80100, "Gasto Quarenta", UnidadeMedida.Real, null)));
            // As with types, renaming event 80121 to the name of 80120 is refused.
            Assert.Equal(new NomeEventoGastoJaExiste("Gasto Vinte"), await Um(new AlterarNomeEventoGasto(80121, "Gasto Vinte")));
            Assert.Equal(Enumerable.Repeat(new EventoGastoNaoEncontrado(89999), 3), await banco.Enviar(new AlterarEventoGasto(89999, "Gasto Nenhum", 1f, UnidadeMedida.Hora)));
            Assert.Equal(new EventoGastoNaoEncontrado(89999), await Um(new DescadastrarEventoGasto(89999)));

            Assert.IsType<EventoManutencaoCadastrado>(await Um(new CadastrarEventoManutencaoComIdentidade(80220, 80200, "Manutenção Vinte", UnidadeMedida.Hora, null)));
            Assert.Equal(new IdentidadeEventoManutencaoJaExiste(80220),
                await Um(new CadastrarEventoManutencaoComIdentidade(80220, 80200, "Manutenção Trinta", UnidadeMedida.Hora, null)));
            Assert.Equal(new NomeEventoManutencaoJaExiste("Manutenção Vinte"), await Um(new CadastrarEventoManutencao(80200, "Manutenção Vinte", UnidadeMedida.Hora, null)));
            Assert.Equal(Enumerable.Repeat(new EventoManutencaoNaoEncontrado(89999), 3),
                await banco.Enviar(new AlterarEventoManutencao(89999, "Manutenção Nenhuma", 1f, UnidadeMedida.Hora)));
            Assert.Equal(new EventoManutencaoNaoEncontrado(89999), await Um(new DescadastrarEventoManutencao(89999)));

            Assert.IsType<EventoOcupacaoCadastrado>(await Um(new CadastrarEventoOcupacaoComIdentidade(80320, 80301, "Ocupação Vinte", UnidadeMedida.Hora)));
            Assert.Equal(new IdentidadeEventoOcupacaoJaExiste(80320), await Um(new CadastrarEventoOcupacaoComIdentidade(80320, 80301, "Ocupação Trinta", UnidadeMedida.Hora)));
            Assert.Equal(new NomeEventoOcupacaoJaExiste("Ocupação Vinte"), await Um(new CadastrarEventoOcupacao(80301, "Ocupação Vinte", UnidadeMedida.Hora)));
            // Ocupacao events have no default value, so the combined change reports the missing
            // event twice, once for name and once for unit.
            Assert.Equal(Enumerable.Repeat(new EventoOcupacaoNaoEncontrado(89999), 2), await banco.Enviar(new AlterarEventoOcupacao(89999, "Ocupação Nenhuma", UnidadeMedida.Hora)));
            Assert.Equal(new EventoOcupacaoNaoEncontrado(89999), await Um(new DescadastrarEventoOcupacao(89999)));

            Assert.IsType<EventoSensorCadastrado>(await Um(new CadastrarEventoSensorComIdentidade(80420, 80400, "Sensor Vinte", UnidadeMedida.Unidade, null)));
            Assert.Equal(new IdentidadeEventoSensorJaExiste(80420), await Um(new CadastrarEventoSensorComIdentidade(80420, 80400, "Sensor Trinta", UnidadeMedida.Unidade, null)));
            Assert.Equal(new NomeEventoSensorJaExiste("Sensor Vinte"), await Um(new CadastrarEventoSensor(80400, "Sensor Vinte", UnidadeMedida.Unidade, null)));
            Assert.Equal(Enumerable.Repeat(new EventoSensorNaoEncontrado(89999), 3), await banco.Enviar(new AlterarEventoSensor(89999, "Sensor Nenhum", 1f, UnidadeMedida.Hora)));
            Assert.Equal(new EventoSensorNaoEncontrado(89999), await Um(new DescadastrarEventoSensor(89999)));
        }
    }
}
