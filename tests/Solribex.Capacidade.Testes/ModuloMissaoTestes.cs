/*
 * Checks missions and the recipes attached to them. Both are keyed by the service order and
 * operation of an operational contract together with a field, and recipe missions also by the
 * recipe identity. The private Missao helper builds that chain for a base number, and each test
 * uses its own base (140000, 140100, 140200, 140300) so identities in this file do not clash
 * between tests. The happy paths register records, change them field by field, change them as a
 * whole and then remove them. The refusal tests cover duplicate names, missing parents, an end
 * date earlier than the start, and missing records.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using static Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados.StatusMissao;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel with one another, and data from
    /// each call stays in place for the following ones.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloMissaoTestes(BancoTeste banco)
    {
        /// <summary>
        /// Janeiro is earlier than Junho, and both carry DateTimeKind.Utc, so the dates compared
        /// inside events match in kind.
        /// </summary>
        private static readonly DateTime Janeiro = new(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static readonly DateTime Junho = new(2026, 6, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// From base on: an operational contract (service order base + 6, operation base + 3) with its plans, activity and contracts above it,
        /// a recipe (base + 7), a field (base + 8) and a mission of the contract on the field, named "Missão base".
        /// </summary>
        private async Task Missao(int b)
        {
            // The results of these three calls are not checked. A setup failure therefore shows up
            // later, as a not-found or mismatched event in the calling test.
            await ModuloContratoTestes.Contratos(banco, b);
            await banco.Enviar(new CadastrarTalhaoComIdentidade(b + 8, -1, $"Talhão {b}", null, null));
            // The mission is named after the base, so the refusal test can collide with that name
            // on purpose.
            await banco.Enviar(new CadastrarMissao(b + 6, b + 3, b + 8, $"Missão {b}", null, null, Aberta, null));
        }

        [Fact]
        public async Task MissaoECadastradaAlteradaEDescadastrada()
        {
            await Missao(140000);
            // A second field, base + 9, lets another mission exist under the same contract, so its
            // name and values can be set freely.
            await banco.Enviar(new CadastrarTalhaoComIdentidade(140009, -1, "Talhão 140009", null, null));
            // The mission's key is the triple order 140006, operation 140003, field 140009, and
            // every later command repeats all three.
            Assert.Equal(new MissaoCadastrada(140006, 140003, 140009, "Missão Um", Janeiro, Junho, Aberta, "mapa 1"),
                Assert.Single(await banco.Enviar(new CadastrarMissao(140006, 140003, 140009, "Missão Um", Janeiro, Junho, Aberta, "mapa 1"))));
            Assert.Equal(new NomeMissaoAlterado(140006, 140003, 140009, "Missão Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeMissao(140006, 140003, 140009, "Missão Dois"))));
            Assert.Equal(new DatasMissaoAlteradas(140006, 140003, 140009, Junho, Junho),
                Assert.Single(await banco.Enviar(new AlterarDatasMissao(140006, 140003, 140009, Junho, Junho))));
            Assert.Equal(new StatusMissaoAlterado(140006, 140003, 140009, Fechada),
                Assert.Single(await banco.Enviar(new AlterarStatusMissao(140006, 140003, 140009, Fechada))));
            Assert.Equal(new MapaAplicacaoMissaoAlterado(140006, 140003, 140009, "mapa 2"),
                Assert.Single(await banco.Enviar(new AlterarMapaAplicacaoMissao(140006, 140003, 140009, "mapa 2"))));
            // Compared with the values set above, AlterarMissao with a null name, start Janeiro, a
            // null end, Aberta and a null map changes all four fields. It yields four events in
            // the order name, dates, status, map, and both dates travel in one event.
            Assert.Equal([new NomeMissaoAlterado(140006, 140003, 140009, null), new DatasMissaoAlteradas(140006, 140003, 140009, Janeiro, null),
                    new StatusMissaoAlterado(140006, 140003, 140009, Aberta), new MapaAplicacaoMissaoAlterado(140006, 140003, 140009, null)],
                await banco.Enviar(new AlterarMissao(140006, 140003, 140009, null, Janeiro, null, Aberta, null)));
            // Repeating the same values yields nothing, since no field differs.
            Assert.Empty(await banco.Enviar(new AlterarMissao(140006, 140003, 140009, null, Janeiro, null, Aberta, null)));

            // The contract and the field refuse removal while this mission sits on them.
            Assert.Equal(new NaoPermitidoDescadastrarContratoOperacionalComSubordinados(140006, 140003),
                Assert.Single(await banco.Enviar(new DescadastrarContratoOperacional(140006, 140003))));
            Assert.Equal(new NaoPermitidoDescadastrarTalhaoComSubordinados(140009), Assert.Single(await banco.Enviar(new DescadastrarTalhao(140009))));
            // The removal event carries the mission's last values, the ones AlterarMissao set.
            Assert.Equal(new MissaoDescadastrada(140006, 140003, 140009, null, Janeiro, null, Aberta, null),
                Assert.Single(await banco.Enviar(new DescadastrarMissao(140006, 140003, 140009))));
        }

        [Fact]
        public async Task ReceitaMissaoECadastradaAlteradaEDescadastrada()
        {
            await Missao(140100);
            // The key is recipe 140107 plus the mission triple from the helper. The trailing 2,
            // 1.5f and null come back unchanged in the registration event.
            Assert.Equal(new ReceitaMissaoCadastrada(140107, 140106, 140103, 140108, 2, 1.5f, null),
                Assert.Single(await banco.Enviar(new CadastrarReceitaMissao(140107, 140106, 140103, 140108, 2, 1.5f, null))));
            Assert.Equal(new DosagemHectareReceitaMissaoAlterado(140107, 140106, 140103, 140108, 2.5f),
                Assert.Single(await banco.Enviar(new AlterarDosagemHectareReceitaMissao(140107, 140106, 140103, 140108, 2.5f))));
            Assert.Equal(new TotalProdutoReceitaMissaoAlterado(140107, 140106, 140103, 140108, 100f),
                Assert.Single(await banco.Enviar(new AlterarTotalProdutoReceitaMissao(140107, 140106, 140103, 140108, 100f))));
            Assert.Equal(new NumeroControladorReceitaMissaoAlterado(140107, 140106, 140103, 140108, 3),
                Assert.Single(await banco.Enviar(new AlterarNumeroControladorReceitaMissao(140107, 140106, 140103, 140108, 3))));
            // Against dosage 2.5f, total 100f and controller 3, the combined change to 0.1f, 100f
            // and null leaves the total as it was. Only the dosage and controller events come
            // back, in that order.
            Assert.Equal([new DosagemHectareReceitaMissaoAlterado(140107, 140106, 140103, 140108, 0.1f),
                    new NumeroControladorReceitaMissaoAlterado(140107, 140106, 140103, 140108, null)],
                await banco.Enviar(new AlterarReceitaMissao(140107, 140106, 140103, 140108, 0.1f, 100f, null)));
            Assert.Empty(await banco.Enviar(new AlterarReceitaMissao(140107, 140106, 140103, 140108, 0.1f, 100f, null)));

            // Recipe 140107 refuses removal while this recipe mission uses it.
            Assert.Equal(new NaoPermitidoDescadastrarReceitaComSubordinados(140107), Assert.Single(await banco.Enviar(new DescadastrarReceita(140107))));
            // The removal event lists the final values: controller null, dosage 0.1f, total 100f.
            Assert.Equal(new ReceitaMissaoDescadastrada(140107, 140106, 140103, 140108, null, 0.1f, 100f),
                Assert.Single(await banco.Enviar(new DescadastrarReceitaMissao(140107, 140106, 140103, 140108))));
        }

        [Fact]
        public async Task MissaoRecusaNomeSuperioresDatasEAusente()
        {
            await Missao(140200);
            // A second field gives a mission key that does not exist yet, so the refusals below
            // concern the name or a parent, not an existing mission.
            await banco.Enviar(new CadastrarTalhaoComIdentidade(140209, -1, "Talhão 140209", null, null));
            // "Missão 140200" is the name the helper gave the mission on field 140208, so reusing
            // it for field 140209 is refused.
            Assert.Equal(new NomeMissaoJaExiste("Missão 140200"),
                Assert.Single(await banco.Enviar(new CadastrarMissao(140206, 140203, 140209, "Missão 140200", null, null, Aberta, null))));
            // A missing operation is reported together with its order as
            // ContratoOperacionalNaoEncontrado, and a missing field as TalhaoNaoEncontrado.
            Assert.Equal(new ContratoOperacionalNaoEncontrado(140206, 149999),
                Assert.Single(await banco.Enviar(new CadastrarMissao(140206, 149999, 140209, null, null, null, Aberta, null))));
            Assert.Equal(new TalhaoNaoEncontrado(149999), Assert.Single(await banco.Enviar(new CadastrarMissao(140206, 140203, 149999, null, null, null, Aberta, null))));
            // A nameless mission is registered on 140209 so the rename and date checks have a
            // record. Its result is not asserted.
            await banco.Enviar(new CadastrarMissao(140206, 140203, 140209, null, null, null, Aberta, null));
            Assert.Equal(new NomeMissaoJaExiste("Missão 140200"),
                Assert.Single(await banco.Enviar(new AlterarNomeMissao(140206, 140203, 140209, "Missão 140200"))));
            // An end date (Janeiro) earlier than the start (Junho) is refused, and the event
            // carries both dates in the order they were sent.
            Assert.Equal(new NaoPermitidaDataFimMenorDataFimMissao(140206, 140203, 140209, Junho, Janeiro),
                Assert.Single(await banco.Enviar(new AlterarDatasMissao(140206, 140203, 140209, Junho, Janeiro))));

            // Field 149999 has no mission, so each change and the removal report the same
            // MissaoNaoEncontrada. One expected value serves all five asserts because they compare
            // by value.
            var ausente = new MissaoNaoEncontrada(140206, 140203, 149999);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNomeMissao(140206, 140203, 149999, "Missão Nenhuma"))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDatasMissao(140206, 140203, 149999, null, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarStatusMissao(140206, 140203, 149999, Aberta))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarMapaAplicacaoMissao(140206, 140203, 149999, null))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarMissao(140206, 140203, 149999))));
        }

        [Fact]
        public async Task ReceitaMissaoRecusaSuperioresEAusente()
        {
            await Missao(140300);
            // The recipe 149999 and then the mission on field 149999 are reported missing, so no
            // recipe mission is registered.
            Assert.Equal(new ReceitaNaoEncontrada(149999),
                Assert.Single(await banco.Enviar(new CadastrarReceitaMissao(149999, 140306, 140303, 140308, null, null, null))));
            Assert.Equal(new MissaoNaoEncontrada(140306, 140303, 149999),
                Assert.Single(await banco.Enviar(new CadastrarReceitaMissao(140307, 140306, 140303, 149999, null, null, null))));

            // The recipe and the mission both come from the helper, but nothing linked them. Each
            // change and the removal therefore report ReceitaMissaoNaoEncontrada for that key.
            var ausente = new ReceitaMissaoNaoEncontrada(140307, 140306, 140303, 140308);
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarDosagemHectareReceitaMissao(140307, 140306, 140303, 140308, 1f))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarTotalProdutoReceitaMissao(140307, 140306, 140303, 140308, 1f))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new AlterarNumeroControladorReceitaMissao(140307, 140306, 140303, 140308, 1))));
            Assert.Equal(ausente, Assert.Single(await banco.Enviar(new DescadastrarReceitaMissao(140307, 140306, 140303, 140308))));
        }
    }
}
