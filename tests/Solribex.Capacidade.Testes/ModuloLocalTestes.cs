/*
 * Checks places in a hierarchy: company over fazenda, fazenda over bloco, bloco over talhão. Each
 * command goes to banco.Enviar, which answers with a list of events. The happy paths register,
 * change and reassociate records, then show that a record with dependants refuses removal until
 * the level below it is removed. The last test checks missing parents, taken identities and taken
 * names. Its expectations treat identity -1 as an existing company, fazenda, bloco and talhão, and
 * treat "Genérico" as a taken bloco name.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel with one another, and records
    /// persist across calls, so each test uses its own names.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloLocalTestes(BancoTeste banco)
    {
        /// <summary>
        /// Three points of two values each. contorno[..2] is the range of the first two points,
        /// which gives a different outline for the change commands. Assert.Equal compares these
        /// jagged arrays element by element.
        /// </summary>
        private static readonly double[][] contorno = [[-22.1, -47.1], [-22.2, -47.1], [-22.2, -47.2]];

        [Fact]
        public async Task FazendaECadastradaAlteradaReassociadaEDescadastrada()
        {
            // The company exists so the fazenda can be moved under it, and so its removal can be
            // refused while it owns that fazenda.
            var empresa = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa da Fazenda")))).Identidade;
            // The fazenda starts under company -1, which the test treats as existing. Area and
            // outline come back unchanged in the event.
            var cadastrada = Assert.IsType<FazendaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFazenda("Fazenda Um", -1, 10.5, contorno))));
            var fazenda = cadastrada.Identidade;
            Assert.Equal((-1, 10.5), (cadastrada.Empresa, cadastrada.Area));
            Assert.Equal(contorno, cadastrada.Contorno);

            Assert.Equal(new NomeFazendaAlterado(fazenda, "Fazenda Dois"), Assert.Single(await banco.Enviar(new AlterarNomeFazenda(fazenda, "Fazenda Dois"))));
            Assert.Equal(new AreaFazendaAlterada(fazenda, 20), Assert.Single(await banco.Enviar(new AlterarAreaFazenda(fazenda, 20))));
            // The event exposes the new outline as novoContorno, which must equal the first two
            // points.
            var contornoAlterado = Assert.IsType<ContornoFazendaAlterado>(Assert.Single(await banco.Enviar(new AlterarContornoFazenda(fazenda, contorno[..2]))));
            Assert.Equal(contorno[..2], contornoAlterado.novoContorno);
            // Name, area and outline already match what the fazenda holds, so AlterarFazenda
            // yields only the reassociation from company -1 to the new company.
            Assert.Equal(new EmpresaFazendaReassociada(fazenda, empresa),
                Assert.Single(await banco.Enviar(new AlterarFazenda(fazenda, "Fazenda Dois", 20, contorno[..2], empresa))));
            // Reassociating to 7299 is refused with EmpresaNaoEncontrada, because that company is
            // expected to be absent.
            Assert.Equal(new EmpresaNaoEncontrada(7299), Assert.Single(await banco.Enviar(new ReassociarEmpresaFazenda(fazenda, 7299))));
            // The company has the fazenda beneath it, so its removal is refused until the fazenda
            // is removed first.
            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
            Assert.Equal(new FazendaDescadastrada(fazenda), Assert.Single(await banco.Enviar(new DescadastrarFazenda(fazenda))));
            Assert.Equal(new EmpresaDescadastrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
        }

        [Fact]
        public async Task BlocoETalhaoSaoCadastradosAlteradosEDescadastrados()
        {
            // Area and outline may be null at registration.
            var fazenda = Assert.IsType<FazendaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFazenda("Fazenda dos Blocos", -1, null, null)))).Identidade;
            var bloco = Assert.IsType<BlocoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarBloco(fazenda, "Bloco Um", 5, contorno))));
            // Area 5 comes back as a double, hence 5.0 in the tuple.
            Assert.Equal((fazenda, 5.0), (bloco.Fazenda, bloco.Area));
            Assert.Equal(contorno, bloco.Contorno);
            var talhao = Assert.IsType<TalhaoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTalhao(bloco.Identidade, "Talhão Um", 2, contorno))));
            // Talhão fields are read through lower-case bloco, area and contorno.
            Assert.Equal((bloco.Identidade, 2.0), (talhao.bloco, talhao.area));
            Assert.Equal(contorno, talhao.contorno);

            Assert.Equal(["NomeBlocoAlterado", "AreaBlocoAlterada", "ContornoBlocoAlterado"],
                (await banco.Enviar(new AlterarBloco(bloco.Identidade, "Bloco Dois", 6, contorno[..2]))).Select(evento => evento.GetType().Name));
            // Area 2 and the outline both become null, which counts as a change, so all three
            // talhão events come back. The repeat below yields none.
            Assert.Equal(["NomeTalhaoAlterado", "AreaTalhaoAlterada", "ContornoTalhaoAlterado"],
                (await banco.Enviar(new AlterarTalhao(talhao.identidade, "Talhão Dois", null, null))).Select(evento => evento.GetType().Name));
            Assert.Empty(await banco.Enviar(new AlterarTalhao(talhao.identidade, "Talhão Dois", null, null)));

            // Each level refuses removal while it has dependants: the fazenda has the bloco and
            // the bloco has the talhão. The talhão, then the bloco, must be removed in that order.
            Assert.Equal(new NaoPermitidoDescadastrarFazendaComSubordinados(fazenda), Assert.Single(await banco.Enviar(new DescadastrarFazenda(fazenda))));
            Assert.Equal(new NaoPermitidoDescadastrarBlocoComSubordinados(bloco.Identidade), Assert.Single(await banco.Enviar(new DescadastrarBloco(bloco.Identidade))));
            Assert.Equal(new TalhaoDescadastrado(talhao.identidade), Assert.Single(await banco.Enviar(new DescadastrarTalhao(talhao.identidade))));
            Assert.Equal(new BlocoDescadastrado(bloco.Identidade), Assert.Single(await banco.Enviar(new DescadastrarBloco(bloco.Identidade))));
        }

        [Fact]
        public async Task LocaisRecusamSuperioresIdentidadesENomesQueNaoCabem()
        {
            // 7299 is used at every level as an identity expected to be absent.
            Assert.Equal(new EmpresaNaoEncontrada(7299), Assert.Single(await banco.Enviar(new CadastrarFazenda("Fazenda Órfã", 7299, null, null))));
            Assert.Equal(new FazendaNaoEncontrada(7299), Assert.Single(await banco.Enviar(new CadastrarBloco(7299, "Bloco Órfão", null, null))));
            Assert.Equal(new BlocoNaoEncontrado(7299), Assert.Single(await banco.Enviar(new CadastrarTalhao(7299, "Talhão Órfão", null, null))));
            // Talhão -1 is expected to exist, so registering with that identity is refused.
            Assert.Equal(new IdentidadeTalhaoJaExiste(-1), Assert.Single(await banco.Enviar(new CadastrarTalhaoComIdentidade(-1, -1, "Talhão Dez", null, null))));
            // The name "Genérico" is refused as already taken for a bloco.
            Assert.Equal(new NomeBlocoJaExiste("Genérico"), Assert.Single(await banco.Enviar(new CadastrarBloco(-1, "Genérico", null, null))));

            // Single-field changes also report the missing record, for each kind of place.
            Assert.Equal(new FazendaNaoEncontrada(7299), Assert.Single(await banco.Enviar(new AlterarAreaFazenda(7299, 1))));
            Assert.Equal(new BlocoNaoEncontrado(7299), Assert.Single(await banco.Enviar(new AlterarContornoBloco(7299, contorno))));
            Assert.Equal(new TalhaoNaoEncontrado(7299), Assert.Single(await banco.Enviar(new AlterarNomeTalhao(7299, "Talhão Nenhum"))));
        }
    }
}
