/*
 * Tests the operation configuration hierarchy by sending commands through the BancoTeste fixture
 * and comparing the single event each returns. A configuration hangs on an operation, a product on
 * a configuration, a product section on a product, a controller on a product section and a
 * controller section on a controller. Sensors attach to the first four levels, addressed by the
 * parent's identity plus an event sensor's identity. Cadeia builds a chain from one starting
 * identity, Um wraps a send that must return exactly one event, and each test starts from its own
 * identity and removes children before parents.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// The xUnit collection attribute runs these tests one after another with the other tests of
    /// the same collection, and the fixture arrives through the primary constructor.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloConfiguracaoOperacaoTestes(BancoTeste banco)
    {
        /// <summary>
        /// 129999 lies outside every identity this file registers explicitly (Cadeia starts from
        /// 120000 to 120400 use up to 120405, plus 120306). Tests pass it wherever an identity must
        /// match nothing.
        /// </summary>
        private const int Nenhum = 129999;

        /// <summary>
        /// Sends one command and fails the test through Assert.Single unless exactly one event
        /// comes back. Sends that should return nothing, or whose result is not checked, call
        /// banco.Enviar directly.
        /// </summary>
        private async Task<EventMessage> Um(Command comando) => Assert.Single(await banco.Enviar(comando));

        /// <summary>
        /// An operation at <paramref name="inicio"/> + 3 and an event sensor at + 5 (with what they stand on), then a configuration of the
        /// operation, its product, the product's section and the section's controller, all named after <paramref name="inicio"/>.
        /// </summary>
        private async Task<(ConfiguracaoOperacaoCadastrada, ProdutoAplicacaoCadastrado, SecaoProdutoAplicacaoCadastrada, ControladorCadastrado)> Cadeia(int inicio)
        {
            // Offsets from inicio: with 120000 the application is 120000, the activity type
            // 120001, the activity 120002, the operation 120003, the sensor event type 120004 and
            // the event sensor 120005. The results of these six sends are not checked, and each
            // call takes six consecutive identities, so starts at least six apart (120200 and
            // 120210 below) don't overlap.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(inicio, $"Aplicativo {inicio}"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(inicio + 1, $"Tipo {inicio}"));
            // The activity gets the type at inicio + 1 and the application at inicio, both
            // registered just above.
            await banco.Enviar(new CadastrarAtividadeComIdentidade(inicio + 2, inicio + 1, $"Atividade {inicio}", inicio));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(inicio + 3, inicio + 2, $"Operação {inicio}", null, null));
            await banco.Enviar(new CadastrarTipoEventoSensorComIdentidade(inicio + 4, $"Tipo Sensor {inicio}"));
            await banco.Enviar(new CadastrarEventoSensorComIdentidade(inicio + 5, inicio + 4, $"Sensor {inicio}", UnidadeMedida.Unidade, null));
            // From here on, identities are system-assigned and read from each event, so each level
            // is registered under the one just created. Um makes a missing or extra event fail the
            // test inside the helper.
            var configuracao = Assert.IsType<ConfiguracaoOperacaoCadastrada>(await Um(new CadastrarConfiguracaoOperacao(inicio + 3, $"Configuração {inicio}")));
            var produto = Assert.IsType<ProdutoAplicacaoCadastrado>(await Um(new CadastrarProdutoAplicacao(configuracao.Identidade, $"Produto {inicio}")));
            var secao = Assert.IsType<SecaoProdutoAplicacaoCadastrada>(
                await Um(new CadastrarSecaoProdutoAplicacao(produto.Identidade, $"Seção {inicio}", 1.5f, -0.5f, 3f)));
            var controlador = Assert.IsType<ControladorCadastrado>(await Um(new CadastrarControlador(secao.Identidade, $"Controlador {inicio}", 2)));
            return (configuracao, produto, secao, controlador);
        }

        /// <summary>
        /// Builds a chain at 120000, checks the registration events, changes every name and
        /// setting, checks that repeating a change returns nothing, then removes from the bottom
        /// up. The operation's removal is refused while its configuration exists and succeeds once
        /// the configuration is gone.
        /// </summary>
        [Fact]
        public async Task ConfiguracaoProdutoSecoesEControladorSaoCadastradosAlteradosEDescadastrados()
        {
            var (cadastrada, produtoCadastrado, secaoCadastrada, controladorCadastrado) = await Cadeia(120000);
            var (configuracao, produto, secao, controlador) =
                (cadastrada.Identidade, produtoCadastrado.Identidade, secaoCadastrada.Identidade, controladorCadastrado.Identidade);
            // The configuration's operation is 120003, that is inicio + 3 in Cadeia.
            Assert.Equal(new ConfiguracaoOperacaoCadastrada(configuracao, 120003, "Configuração 120000"), cadastrada);
            Assert.Equal(new ProdutoAplicacaoCadastrado(produto, configuracao, "Produto 120000"), produtoCadastrado);
            Assert.Equal(new SecaoProdutoAplicacaoCadastrada(secao, produto, "Seção 120000", 1.5f, -0.5f, 3), secaoCadastrada);
            Assert.Equal(new ControladorCadastrado(controlador, secao, "Controlador 120000", 2), controladorCadastrado);
            var secaoControlador = Assert.IsType<SecaoControladorCadastrada>(await Um(new CadastrarSecaoControlador(controlador, "Seção Controlador Um", 0.5f, 0, 1)));
            Assert.Equal(new SecaoControladorCadastrada(secaoControlador.Identidade, controlador, "Seção Controlador Um", 0.5f, 0, 1), secaoControlador);

            Assert.Equal(new NomeConfiguracaoOperacaoAlterado(configuracao, "Configuração Dois"), await Um(new AlterarNomeConfiguracaoOperacao(configuracao, "Configuração Dois")));
            Assert.Equal(new NomeProdutoAplicacaoAlterado(produto, "Produto Dois"), await Um(new AlterarNomeProdutoAplicacao(produto, "Produto Dois")));
            Assert.Equal(new NomeSecaoProdutoAplicacaoAlterado(secao, "Seção Dois"), await Um(new AlterarNomeSecaoProdutoAplicacao(secao, "Seção Dois")));
            // The event repeats the command's 4, 2, 1 unchanged. The removal event below lists the
            // same values as 2, 1, 4, moving the command's first value to the end.
            Assert.Equal(new ConfiguracaoSecaoProdutoAplicacaoAlterado(secao, 4, 2, 1), await Um(new AlterarConfiguracaoSecaoProdutoAplicacao(secao, 4, 2, 1)));
            Assert.Equal(new NomeControladorAlterado(controlador, "Controlador Dois"), await Um(new AlterarNomeControlador(controlador, "Controlador Dois")));
            Assert.Equal(new NumeroControladorAlterado(controlador, 3), await Um(new AlterarNumeroControlador(controlador, 3)));
            // Setting the controller number to 3, which it already has, returns no event; the
            // repeated section configuration below behaves the same way.
            Assert.Empty(await banco.Enviar(new AlterarNumeroControlador(controlador, 3)));
            Assert.Equal(new NomeSecaoControladorAlterado(secaoControlador.Identidade, "Seção Controlador Dois"),
                await Um(new AlterarNomeSecaoControlador(secaoControlador.Identidade, "Seção Controlador Dois")));
            Assert.Equal(new ConfiguracaoSecaoControladorAlterada(secaoControlador.Identidade, 2, 0.25f, 0.75f),
                await Um(new AlterarConfiguracaoSecaoControlador(secaoControlador.Identidade, 2, 0.25f, 0.75f)));
            Assert.Empty(await banco.Enviar(new AlterarConfiguracaoSecaoControlador(secaoControlador.Identidade, 2, 0.25f, 0.75f)));

            // Refused because the configuration still hangs on operation 120003.
            Assert.Equal(new NaoPermitidoDescadastrarOperacaoComSubordinados(120003), await Um(new DescadastrarOperacao(120003)));
            // The removal event carries the latest state: the second name, and the last change's
            // 2, 0.25f, 0.75f listed as 0.25f, 0.75f, 2.
            Assert.Equal(new SecaoControladorDescadastrada(secaoControlador.Identidade, controlador, "Seção Controlador Dois", 0.25f, 0.75f, 2),
                await Um(new DescadastrarSecaoControlador(secaoControlador.Identidade)));
            // The controller is removed with number 3 from AlterarNumeroControlador, not the 2 it
            // was registered with.
            Assert.Equal(new ControladorDescadastrado(controlador, secao, "Controlador Dois", 3), await Um(new DescadastrarControlador(controlador)));
            Assert.Equal(new SecaoProdutoAplicacaoDescadastrada(secao, produto, "Seção Dois", 2, 1, 4), await Um(new DescadastrarSecaoProdutoAplicacao(secao)));
            Assert.Equal(new ProdutoAplicacaoDescadastrado(produto, "Produto Dois"), await Um(new DescadastrarProdutoAplicacao(produto)));
            Assert.Equal(new ConfiguracaoOperacaoDescadastrada(configuracao, "Configuração Dois"), await Um(new DescadastrarConfiguracaoOperacao(configuracao)));
            Assert.Equal(new OperacaoDescadastrada(120003), await Um(new DescadastrarOperacao(120003)));
        }

        /// <summary>
        /// Changes the settings of both kinds of section once and checks that the removal events
        /// hold the changed values, not the registered ones. For example, the product section
        /// registered with 1.5f, -0.5f, 3f and changed with 3, -3, 1 is removed with -3, 1, 3.
        /// </summary>
        [Fact]
        public async Task SecoesGuardamSoODeslocamentoAlterado()
        {
            var (_, produto, secao, controlador) = await Cadeia(120400);
            var secaoControlador = Assert.IsType<SecaoControladorCadastrada>(
                await Um(new CadastrarSecaoControlador(controlador.Identidade, "Seção Controlador 120400", 0.5f, 0, 1)));
            var (s, sc) = (secao.Identidade, secaoControlador.Identidade);
            // The controller section registered with 0.5f, 0, 1 is changed to 1, -1, 2, and its
            // removal below reports -1, 2, 1.
            Assert.Equal(new ConfiguracaoSecaoControladorAlterada(sc, 1, -1, 2), await Um(new AlterarConfiguracaoSecaoControlador(sc, 1, -1, 2)));
            Assert.Equal(new ConfiguracaoSecaoProdutoAplicacaoAlterado(s, 3, -3, 1), await Um(new AlterarConfiguracaoSecaoProdutoAplicacao(s, 3, -3, 1)));

            Assert.Equal(new SecaoControladorDescadastrada(sc, controlador.Identidade, "Seção Controlador 120400", -1, 2, 1),
                await Um(new DescadastrarSecaoControlador(sc)));
            // The controller is removed between the two section removals, keeping the bottom-up
            // order of the first test; its result is not asserted.
            await banco.Enviar(new DescadastrarControlador(controlador.Identidade));
            Assert.Equal(new SecaoProdutoAplicacaoDescadastrada(s, produto.Identidade, "Seção 120400", -3, 1, 3), await Um(new DescadastrarSecaoProdutoAplicacao(s)));
        }

        /// <summary>
        /// Registers a sensor on each of the four levels against the event sensor 120105, renames
        /// and renumbers each one, and checks that the removal events carry the final name and
        /// number.
        /// </summary>
        [Fact]
        public async Task SensoresSaoCadastradosAlteradosEDescadastrados()
        {
            var (configuracao, produto, secao, controlador) = await Cadeia(120100);
            // 120105 is the event sensor Cadeia(120100) registered at inicio + 5; the other four
            // values are the chain's identities.
            var (c, p, s, k, e) = (configuracao.Identidade, produto.Identidade, secao.Identidade, controlador.Identidade, 120105);
            // The event repeats the parent, event sensor, name and number. From here on, the pair
            // of parent and event sensor addresses the sensor in every command.
            Assert.Equal(new SensorConfiguracaoOperacaoCadastrado(c, e, "Sensor C Um", 1), await Um(new CadastrarSensorConfiguracaoOperacao(c, e, "Sensor C Um", 1)));
            Assert.Equal(new SensorProdutoAplicacaoCadastrado(p, e, "Sensor P Um", 1), await Um(new CadastrarSensorProdutoAplicacao(p, e, "Sensor P Um", 1)));
            Assert.Equal(new SensorSecaoProdutoAplicacaoCadastrado(s, e, "Sensor S Um", 1), await Um(new CadastrarSensorSecaoProdutoAplicacao(s, e, "Sensor S Um", 1)));
            Assert.Equal(new SensorControladorCadastrado(k, e, "Sensor K Um", 1), await Um(new CadastrarSensorControlador(k, e, "Sensor K Um", 1)));

            Assert.Equal(new NomeSensorConfiguracaoOperacaoAlterado(c, e, "Sensor C Dois"), await Um(new AlterarNomeSensorConfiguracaoOperacao(c, e, "Sensor C Dois")));
            Assert.Equal(new NomeSensorProdutoAplicacaoAlterado(p, e, "Sensor P Dois"), await Um(new AlterarNomeSensorProdutoAplicacao(p, e, "Sensor P Dois")));
            Assert.Equal(new NomeSensorSecaoProdutoAplicacaoAlterado(s, e, "Sensor S Dois"), await Um(new AlterarNomeSensorSecaoProdutoAplicacao(s, e, "Sensor S Dois")));
            Assert.Equal(new NomeSensorControladorAlterado(k, e, "Sensor K Dois"), await Um(new AlterarNomeSensorControlador(k, e, "Sensor K Dois")));
            Assert.Equal(new NumeroSensorConfiguracaoOperacaoAlterado(c, e, 2), await Um(new AlterarNumeroSensorConfiguracaoOperacao(c, e, 2)));
            Assert.Equal(new NumeroSensorProdutoAplicacaoAlterado(p, e, 3), await Um(new AlterarNumeroSensorProdutoAplicacao(p, e, 3)));
            Assert.Equal(new NumeroSensorSecaoProdutoAplicacaoAlterado(s, e, 4), await Um(new AlterarNumeroSensorSecaoProdutoAplicacao(s, e, 4)));
            Assert.Equal(new NumeroSensorControladorAlterado(k, e, 5), await Um(new AlterarNumeroSensorControlador(k, e, 5)));
            // Repeating number 5 on the controller sensor returns no event.
            Assert.Empty(await banco.Enviar(new AlterarNumeroSensorControlador(k, e, 5)));

            // Each removal event reports the second name and the number set last, for example 2
            // for the configuration's sensor.
            Assert.Equal(new SensorConfiguracaoOperacaoDescadastrado(c, e, "Sensor C Dois", 2), await Um(new DescadastrarSensorConfiguracaoOperacao(c, e)));
            Assert.Equal(new SensorProdutoAplicacaoDescadastrado(p, e, "Sensor P Dois", 3), await Um(new DescadastrarSensorProdutoAplicacao(p, e)));
            Assert.Equal(new SensorSecaoProdutoAplicacaoDescadastrado(s, e, "Sensor S Dois", 4), await Um(new DescadastrarSensorSecaoProdutoAplicacao(s, e)));
            Assert.Equal(new SensorControladorDescadastrado(k, e, "Sensor K Dois", 5), await Um(new DescadastrarSensorControlador(k, e)));
        }

        /// <summary>
        /// Checks name conflicts and absent identities for the five levels. Two chains are built so
        /// that renames can collide across chains.
        /// </summary>
        [Fact]
        public async Task ConfiguracaoProdutoSecoesEControladorRecusamNomesSuperioresEIdentidadesQueNaoCabem()
        {
            var (configuracao, produto, secao, controlador) = await Cadeia(120200);
            var (c, p, s, k) = (configuracao.Identidade, produto.Identidade, secao.Identidade, controlador.Identidade);
            // The second chain uses 120210 to 120215, clear of 120200 to 120205. Item1 to Item4 of
            // the returned tuple are its configuration, product, product section and controller.
            var outros = await Cadeia(120210);
            // The result is not checked. This section takes the name collided with below, and
            // outraSc is a second section under the same controller that is renamed into it.
            await banco.Enviar(new CadastrarSecaoControlador(k, "Seção Controlador 120200", 0, 0, 1));
            var outraSc = Assert.IsType<SecaoControladorCadastrada>(await Um(new CadastrarSecaoControlador(k, "Seção Controlador 120210", 0, 0, 1))).Identidade;

            // 120203 is the first chain's operation, and its configuration already holds this
            // name, so a second one is refused.
            Assert.Equal(new NomeConfiguracaoOperacaoJaExiste("Configuração 120200"), await Um(new CadastrarConfiguracaoOperacao(120203, "Configuração 120200")));
            Assert.Equal(new NomeProdutoAplicacaoJaExiste("Produto 120200"), await Um(new CadastrarProdutoAplicacao(c, "Produto 120200")));
            Assert.Equal(new NomeSecaoProdutoAplicacaoJaExiste("Seção 120200"), await Um(new CadastrarSecaoProdutoAplicacao(p, "Seção 120200", 0, 0, 1)));
            Assert.Equal(new NomeControladorJaExiste("Controlador 120200"), await Um(new CadastrarControlador(s, "Controlador 120200", 1)));
            Assert.Equal(new NomeSecaoControladorJaExiste("Seção Controlador 120200"), await Um(new CadastrarSecaoControlador(k, "Seção Controlador 120200", 0, 0, 1)));
            // The configuration renamed here hangs on operation 120213, yet the name held under
            // 120203 is refused. The product, product section and controller below are also
            // refused names held under a different parent.
            Assert.Equal(new NomeConfiguracaoOperacaoJaExiste("Configuração 120200"),
                await Um(new AlterarNomeConfiguracaoOperacao(outros.Item1.Identidade, "Configuração 120200")));
            Assert.Equal(new NomeProdutoAplicacaoJaExiste("Produto 120200"), await Um(new AlterarNomeProdutoAplicacao(outros.Item2.Identidade, "Produto 120200")));
            Assert.Equal(new NomeSecaoProdutoAplicacaoJaExiste("Seção 120200"), await Um(new AlterarNomeSecaoProdutoAplicacao(outros.Item3.Identidade, "Seção 120200")));
            Assert.Equal(new NomeControladorJaExiste("Controlador 120200"), await Um(new AlterarNomeControlador(outros.Item4.Identidade, "Controlador 120200")));
            Assert.Equal(new NomeSecaoControladorJaExiste("Seção Controlador 120200"), await Um(new AlterarNomeSecaoControlador(outraSc, "Seção Controlador 120200")));

            // With Nenhum as parent, each registration reports its missing parent: a configuration
            // reports the operation, a product the configuration, and so on down to the controller
            // section, which reports the controller.
            Assert.Equal(new OperacaoNaoEncontrada(Nenhum), await Um(new CadastrarConfiguracaoOperacao(Nenhum, "Configuração Nenhuma")));
            Assert.Equal(new ConfiguracaoOperacaoNaoEncontrada(Nenhum), await Um(new CadastrarProdutoAplicacao(Nenhum, "Produto Nenhum")));
            Assert.Equal(new ProdutoAplicacaoNaoEncontrado(Nenhum), await Um(new CadastrarSecaoProdutoAplicacao(Nenhum, "Seção Nenhuma", 0, 0, 1)));
            Assert.Equal(new SecaoProdutoAplicacaoNaoEncontrada(Nenhum), await Um(new CadastrarControlador(Nenhum, "Controlador Nenhum", 1)));
            Assert.Equal(new ControladorNaoEncontrado(Nenhum), await Um(new CadastrarSecaoControlador(Nenhum, "Seção Controlador Nenhuma", 0, 0, 1)));

            // For rename, change and removal, the not-found event names the entity itself, with
            // Nenhum as its identity.
            Assert.Equal(new ConfiguracaoOperacaoNaoEncontrada(Nenhum), await Um(new AlterarNomeConfiguracaoOperacao(Nenhum, "Configuração Nenhuma")));
            Assert.Equal(new ConfiguracaoOperacaoNaoEncontrada(Nenhum), await Um(new DescadastrarConfiguracaoOperacao(Nenhum)));
            Assert.Equal(new ProdutoAplicacaoNaoEncontrado(Nenhum), await Um(new AlterarNomeProdutoAplicacao(Nenhum, "Produto Nenhum")));
            Assert.Equal(new ProdutoAplicacaoNaoEncontrado(Nenhum), await Um(new DescadastrarProdutoAplicacao(Nenhum)));
            Assert.Equal(new SecaoProdutoAplicacaoNaoEncontrada(Nenhum), await Um(new AlterarNomeSecaoProdutoAplicacao(Nenhum, "Seção Nenhuma")));
            Assert.Equal(new SecaoProdutoAplicacaoNaoEncontrada(Nenhum), await Um(new AlterarConfiguracaoSecaoProdutoAplicacao(Nenhum, 1, 0, 0)));
            Assert.Equal(new SecaoProdutoAplicacaoNaoEncontrada(Nenhum), await Um(new DescadastrarSecaoProdutoAplicacao(Nenhum)));
            Assert.Equal(new ControladorNaoEncontrado(Nenhum), await Um(new AlterarNomeControlador(Nenhum, "Controlador Nenhum")));
            Assert.Equal(new ControladorNaoEncontrado(Nenhum), await Um(new AlterarNumeroControlador(Nenhum, 1)));
            Assert.Equal(new ControladorNaoEncontrado(Nenhum), await Um(new DescadastrarControlador(Nenhum)));
            Assert.Equal(new SecaoControladorNaoEncontrada(Nenhum), await Um(new AlterarNomeSecaoControlador(Nenhum, "Seção Controlador Nenhuma")));
            Assert.Equal(new SecaoControladorNaoEncontrada(Nenhum), await Um(new AlterarConfiguracaoSecaoControlador(Nenhum, 1, 0, 0)));
            Assert.Equal(new SecaoControladorNaoEncontrada(Nenhum), await Um(new DescadastrarSecaoControlador(Nenhum)));
        }

        /// <summary>
        /// Registers two event sensors with a sensor on all four levels for each, so the second
        /// sensor of a parent can be renamed into the first one's name. Then it checks absent
        /// parents, event sensors and sensor pairs.
        /// </summary>
        [Fact]
        public async Task SensoresRecusamNomesSuperioresEIdentidadesQueNaoCabem()
        {
            var (configuracao, produto, secao, controlador) = await Cadeia(120300);
            var (c, p, s, k, e) = (configuracao.Identidade, produto.Identidade, secao.Identidade, controlador.Identidade, 120305);
            // The second event sensor 120306 uses the sensor event type 120304 that Cadeia(120300)
            // registered; its result is not checked.
            await banco.Enviar(new CadastrarEventoSensorComIdentidade(120306, 120304, "Sensor 120306", UnidadeMedida.Unidade, null));
            // For e and then 120306, registers sensors named with "Três" and "Quatro" on every
            // level; none of these results is checked.
            foreach (var (evento, nome) in new[] { (e, "Três"), (120306, "Quatro") })
            {
                await banco.Enviar(new CadastrarSensorConfiguracaoOperacao(c, evento, "Sensor C " + nome, 1));
                await banco.Enviar(new CadastrarSensorProdutoAplicacao(p, evento, "Sensor P " + nome, 1));
                await banco.Enviar(new CadastrarSensorSecaoProdutoAplicacao(s, evento, "Sensor S " + nome, 1));
                await banco.Enviar(new CadastrarSensorControlador(k, evento, "Sensor K " + nome, 1));
            }

            // Registering the pair (c, e) again with its own name is reported as a name conflict.
            Assert.Equal(new NomeSensorConfiguracaoOperacaoJaExiste("Sensor C Três"), await Um(new CadastrarSensorConfiguracaoOperacao(c, e, "Sensor C Três", 1)));
            Assert.Equal(new NomeSensorProdutoAplicacaoJaExiste("Sensor P Três"), await Um(new CadastrarSensorProdutoAplicacao(p, e, "Sensor P Três", 1)));
            Assert.Equal(new NomeSensorSecaoProdutoAplicacaoJaExiste("Sensor S Três"), await Um(new CadastrarSensorSecaoProdutoAplicacao(s, e, "Sensor S Três", 1)));
            Assert.Equal(new NomeSensorControladorJaExiste("Sensor K Três"), await Um(new CadastrarSensorControlador(k, e, "Sensor K Três", 1)));
            // Renaming the sensor of 120306 to the name held by the sensor of e under the same
            // parent is refused for each level.
            Assert.Equal(new NomeSensorConfiguracaoOperacaoJaExiste("Sensor C Três"), await Um(new AlterarNomeSensorConfiguracaoOperacao(c, 120306, "Sensor C Três")));
            Assert.Equal(new NomeSensorProdutoAplicacaoJaExiste("Sensor P Três"), await Um(new AlterarNomeSensorProdutoAplicacao(p, 120306, "Sensor P Três")));
            Assert.Equal(new NomeSensorSecaoProdutoAplicacaoJaExiste("Sensor S Três"), await Um(new AlterarNomeSensorSecaoProdutoAplicacao(s, 120306, "Sensor S Três")));
            Assert.Equal(new NomeSensorControladorJaExiste("Sensor K Três"), await Um(new AlterarNomeSensorControlador(k, 120306, "Sensor K Três")));

            // An absent parent with a real event sensor reports the missing parent.
            Assert.Equal(new ConfiguracaoOperacaoNaoEncontrada(Nenhum), await Um(new CadastrarSensorConfiguracaoOperacao(Nenhum, e, "Sensor Nenhum", 1)));
            Assert.Equal(new ProdutoAplicacaoNaoEncontrado(Nenhum), await Um(new CadastrarSensorProdutoAplicacao(Nenhum, e, "Sensor Nenhum", 1)));
            Assert.Equal(new SecaoProdutoAplicacaoNaoEncontrada(Nenhum), await Um(new CadastrarSensorSecaoProdutoAplicacao(Nenhum, e, "Sensor Nenhum", 1)));
            Assert.Equal(new ControladorNaoEncontrado(Nenhum), await Um(new CadastrarSensorControlador(Nenhum, e, "Sensor Nenhum", 1)));
            // A real parent with the absent event sensor Nenhum reports EventoSensorNaoEncontrado.
            Assert.Equal(new EventoSensorNaoEncontrado(Nenhum), await Um(new CadastrarSensorConfiguracaoOperacao(c, Nenhum, "Sensor Nenhum", 1)));
            Assert.Equal(new EventoSensorNaoEncontrado(Nenhum), await Um(new CadastrarSensorProdutoAplicacao(p, Nenhum, "Sensor Nenhum", 1)));
            Assert.Equal(new EventoSensorNaoEncontrado(Nenhum), await Um(new CadastrarSensorSecaoProdutoAplicacao(s, Nenhum, "Sensor Nenhum", 1)));

            // For rename, renumber and removal, the not-found event names both the parent and the
            // absent event sensor.
            Assert.Equal(new SensorConfiguracaoOperacaoNaoEncontrado(c, Nenhum), await Um(new AlterarNomeSensorConfiguracaoOperacao(c, Nenhum, "Sensor Nenhum")));
            Assert.Equal(new SensorConfiguracaoOperacaoNaoEncontrado(c, Nenhum), await Um(new AlterarNumeroSensorConfiguracaoOperacao(c, Nenhum, 1)));
            Assert.Equal(new SensorConfiguracaoOperacaoNaoEncontrado(c, Nenhum), await Um(new DescadastrarSensorConfiguracaoOperacao(c, Nenhum)));
            Assert.Equal(new SensorProdutoAplicacaoNaoEncontrado(p, Nenhum), await Um(new AlterarNomeSensorProdutoAplicacao(p, Nenhum, "Sensor Nenhum")));
            Assert.Equal(new SensorProdutoAplicacaoNaoEncontrado(p, Nenhum), await Um(new AlterarNumeroSensorProdutoAplicacao(p, Nenhum, 1)));
            Assert.Equal(new SensorProdutoAplicacaoNaoEncontrado(p, Nenhum), await Um(new DescadastrarSensorProdutoAplicacao(p, Nenhum)));
            Assert.Equal(new SensorSecaoProdutoAplicacaoNaoEncontrado(s, Nenhum), await Um(new AlterarNomeSensorSecaoProdutoAplicacao(s, Nenhum, "Sensor Nenhum")));
            Assert.Equal(new SensorSecaoProdutoAplicacaoNaoEncontrado(s, Nenhum), await Um(new AlterarNumeroSensorSecaoProdutoAplicacao(s, Nenhum, 1)));
            Assert.Equal(new SensorSecaoProdutoAplicacaoNaoEncontrado(s, Nenhum), await Um(new DescadastrarSensorSecaoProdutoAplicacao(s, Nenhum)));
            Assert.Equal(new SensorControladorNaoEncontrado(k, Nenhum), await Um(new AlterarNomeSensorControlador(k, Nenhum, "Sensor Nenhum")));
            Assert.Equal(new SensorControladorNaoEncontrado(k, Nenhum), await Um(new AlterarNumeroSensorControlador(k, Nenhum, 1)));
            Assert.Equal(new SensorControladorNaoEncontrado(k, Nenhum), await Um(new DescadastrarSensorControlador(k, Nenhum)));
        }
    }
}
