/*
 * Exercises the activity module and its links to recipes, fleets, implements, checklists and
 * companies end to end. Each test sends commands through BancoTeste.Enviar to the composed server
 * on a real database and compares the returned events by value. Refusals come back as events too,
 * not exceptions. All tests here share one BancoTeste, so each test works in its own block of
 * identities and uses its own names. Removals run in dependency order, because a superior that
 * still has subordinates answers NaoPermitidoDescadastrar…ComSubordinados.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Joins the BancoTeste collection, so xUnit injects the one shared fixture and runs these
    /// tests one after another rather than in parallel.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloAtividadeTestes(BancoTeste banco)
    {
        [Fact]
        public async Task AplicativoTipoEAtividadeSaoCadastradosAlteradosEDescadastrados()
        {
            // Assert.Single fails unless exactly one event comes back. Assert.IsType checks the
            // type and returns the typed event, so its generated identity can be read and reused
            // below.
            var aplicativo = Assert.IsType<AplicativoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarAplicativo("Aplicativo Um")))).Identidade;
            // The ComIdentidade variants keep the caller's identity, and the whole event is
            // compared by value, so every field must match.
            Assert.Equal(new AplicativoCadastrado(90001, "Aplicativo Dois"), Assert.Single(await banco.Enviar(new CadastrarAplicativoComIdentidade(90001, "Aplicativo Dois"))));
            var tipo = Assert.IsType<TipoAtividadeCadastrada>(Assert.Single(await banco.Enviar(new CadastrarTipoAtividade("Tipo Um")))).Identidade;
            Assert.Equal(new TipoAtividadeCadastrada(90002, "Tipo Dois"), Assert.Single(await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90002, "Tipo Dois"))));
            // The atividade needs both a tipo and an aplicativo. Its event fields run identidade,
            // tipo, nome, aplicativo, as the next assertion shows with 90003, 90002, "Atividade
            // Dois", 90001.
            var atividade = Assert.IsType<AtividadeCadastrada>(Assert.Single(await banco.Enviar(new CadastrarAtividade(tipo, "Atividade Um", aplicativo)))).Identidade;
            Assert.Equal(new AtividadeCadastrada(90003, 90002, "Atividade Dois", 90001),
                Assert.Single(await banco.Enviar(new CadastrarAtividadeComIdentidade(90003, 90002, "Atividade Dois", 90001))));

            Assert.Equal(new NomeAplicativoAlterado(aplicativo, "Aplicativo Três"), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(aplicativo, "Aplicativo Três"))));
            Assert.Equal(new NomeTipoAtividadeAlterado(tipo, "Tipo Três"), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(tipo, "Tipo Três"))));
            // Moves the atividade onto aplicativo 90001; this is what makes the combined change
            // below report an aplicativo event when it moves it back.
            Assert.Equal(new AplicativoAtividadeAlterado(atividade, 90001), Assert.Single(await banco.Enviar(new AlterarAplicativoAtividade(atividade, 90001))));
            // AlterarAtividade yields one event per field that actually changes, name before
            // aplicativo. Sending the same values again yields none.
            Assert.Equal([new NomeAtividadeAlterado(atividade, "Atividade Três"), new AplicativoAtividadeAlterado(atividade, aplicativo)],
                await banco.Enviar(new AlterarAtividade(atividade, "Atividade Três", aplicativo)));
            Assert.Empty(await banco.Enviar(new AlterarAtividade(atividade, "Atividade Três", aplicativo)));

            // Both superiors refuse while the atividade still points at them. The same commands
            // succeed once the atividade is gone, so the order of these removals is what is
            // checked.
            Assert.Equal(new NaoPermitidoDescadastrarAplicativoComSubordinados(aplicativo), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(aplicativo))));
            Assert.Equal(new NaoPermitidoDescadastrarTipoAtividadeComSubordinados(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(tipo))));
            Assert.Equal(new AtividadeDescadastrada(atividade), Assert.Single(await banco.Enviar(new DescadastrarAtividade(atividade))));
            Assert.Equal(new TipoAtividadeDescadastrada(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(tipo))));
            Assert.Equal(new AplicativoDescadastrado(aplicativo), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(aplicativo))));
        }

        [Fact]
        public async Task OperacaoECadastradaAlteradaEDescadastrada()
        {
            // These setup sends are not asserted; they only build the aplicativo, tipo and
            // atividade chain that the operação hangs from.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90100, "Aplicativo da Operação"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90101, "Tipo da Operação"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90102, 90101, "Atividade da Operação", 90100));
            // CadastrarOperacao takes the atividade, a name and two optional strings, which the
            // recommendation commands below change together. The event repeats them after the
            // generated identity.
            var cadastrada = Assert.IsType<OperacaoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarOperacao(90102, "Operação Um", "Queda", "Cinto"))));
            var operacao = cadastrada.Identidade;
            Assert.Equal(new OperacaoCadastrada(operacao, 90102, "Operação Um", "Queda", "Cinto"), cadastrada);
            // Both trailing strings may be null.
            Assert.Equal(new OperacaoCadastrada(90103, 90102, "Operação Dois", null, null),
                Assert.Single(await banco.Enviar(new CadastrarOperacaoComIdentidade(90103, 90102, "Operação Dois", null, null))));

            Assert.Equal(new NomeOperacaoAlterado(operacao, "Operação Três"), Assert.Single(await banco.Enviar(new AlterarNomeOperacao(operacao, "Operação Três"))));
            Assert.Equal(new RecomendacaoOperacaoAlterada(operacao, "Ruído", "Protetor"),
                Assert.Single(await banco.Enviar(new AlterarRecomendacaoOperacao(operacao, "Ruído", "Protetor"))));
            // Clearing the two strings to null counts as a change, so the name event comes first
            // and the recommendation event second.
            Assert.Equal([new NomeOperacaoAlterado(operacao, "Operação Quatro"), new RecomendacaoOperacaoAlterada(operacao, null, null)],
                await banco.Enviar(new AlterarOperacao(operacao, "Operação Quatro", null, null)));
            Assert.Empty(await banco.Enviar(new AlterarOperacao(operacao, "Operação Quatro", null, null)));

            // The atividade is refused while any operação hangs from it; two exist here, and
            // removing one below still leaves 90103.
            Assert.Equal(new NaoPermitidoDescadastrarAtividadeComSubordinados(90102), Assert.Single(await banco.Enviar(new DescadastrarAtividade(90102))));
            Assert.Equal(new OperacaoDescadastrada(operacao), Assert.Single(await banco.Enviar(new DescadastrarOperacao(operacao))));
        }

        [Fact]
        public async Task ReceitaEFrotaSaoAssociadasAOperacaoEAAtividadeEDesassociadas()
        {
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90200, "Aplicativo das Associações"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90201, "Tipo das Associações"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90202, 90201, "Atividade das Associações", 90200));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(90203, 90202, "Operação das Associações", null, null));
            // An empty collection is enough for the receita, which only has to exist for the
            // association.
            Assert.IsType<ReceitaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarReceitaComIdentidade(90204, "Receita da Operação", []))));
            Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(90205, "Frota da Atividade", null))));

            // The association event keeps the command's order, receita then operação.
            Assert.Equal(new ReceitaOperacaoCadastrado(90204, 90203), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(90204, 90203))));
            // Saves the same pair again straight through the repository with a plain WorkContext,
            // outside the bus and any unit of work. The test needs this to finish without an
            // exception, and removing the pair later still answers with a single event.
            await banco.Servico<RepositorioReceitaOperacao>().Salvar(new ReceitaOperacao(new(new(90204), new(90203))), CancellationToken.None.ToWorkContext());
            // The command takes frota then atividade, but FrotaAtividadeCadastrado lists atividade
            // then frota, while FrotaAtividadeDescadastrado keeps the command's order.
            Assert.Equal(new FrotaAtividadeCadastrado(90202, 90205), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(90205, 90202))));

            // Each side of a link refuses removal while the link exists, so the operação, the
            // receita and the frota all refuse here.
            Assert.Equal(new NaoPermitidoDescadastrarOperacaoComSubordinados(90203), Assert.Single(await banco.Enviar(new DescadastrarOperacao(90203))));
            Assert.Equal(new NaoPermitidoDescadastrarReceitaComSubordinados(90204), Assert.Single(await banco.Enviar(new DescadastrarReceita(90204))));
            Assert.Equal(new NaoPermitidoDescadastrarFrotaComSubordinados(90205), Assert.Single(await banco.Enviar(new DescadastrarFrota(90205))));
            Assert.Equal(new ReceitaOperacaoDescadastrado(90204, 90203), Assert.Single(await banco.Enviar(new DescadastrarReceitaOperacao(90204, 90203))));
            Assert.Equal(new OperacaoDescadastrada(90203), Assert.Single(await banco.Enviar(new DescadastrarOperacao(90203))));
            // The operação is gone, yet the atividade still refuses: the frota link by itself
            // counts as a subordinate.
            Assert.Equal(new NaoPermitidoDescadastrarAtividadeComSubordinados(90202), Assert.Single(await banco.Enviar(new DescadastrarAtividade(90202))));
            Assert.Equal(new FrotaAtividadeDescadastrado(90205, 90202), Assert.Single(await banco.Enviar(new DescadastrarFrotaAtividade(90205, 90202))));
            // Only after the frota link is removed can the atividade and then the frota go.
            Assert.Equal(new AtividadeDescadastrada(90202), Assert.Single(await banco.Enviar(new DescadastrarAtividade(90202))));
            Assert.Equal(new FrotaDescadastrada(90205), Assert.Single(await banco.Enviar(new DescadastrarFrota(90205))));
        }

        [Fact]
        public async Task AplicativoTipoEAtividadeRecusamIdentidadeNomeESuperioresQueNaoCabem()
        {
            // Registers two of each, so that registering or renaming onto the first row's identity
            // or name has something to collide with.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90300, "Aplicativo Dez"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90301, "Tipo Dez"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90302, 90301, "Atividade Dez", 90300));
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90303, "Aplicativo Onze"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90304, "Tipo Onze"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90305, 90301, "Atividade Onze", 90300));
            // Each refusal is a single event carrying the offending value: the repeated identity,
            // or the repeated name when the identity is generated.
            Assert.Equal(new IdentidadeAplicativoJaExiste(90300), Assert.Single(await banco.Enviar(new CadastrarAplicativoComIdentidade(90300, "Aplicativo Doze"))));
            Assert.Equal(new NomeAplicativoJaExiste("Aplicativo Dez"), Assert.Single(await banco.Enviar(new CadastrarAplicativo("Aplicativo Dez"))));
            Assert.Equal(new IdentidadeTipoAtividadeJaExiste(90301), Assert.Single(await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90301, "Tipo Doze"))));
            Assert.Equal(new NomeTipoAtividadeJaExiste("Tipo Dez"), Assert.Single(await banco.Enviar(new CadastrarTipoAtividade("Tipo Dez"))));
            // For atividade the identity refusal carries the tipo as well, tipo first and then the
            // repeated identity.
            Assert.Equal(new IdentidadeAtividadeJaExiste(90301, 90302),
                Assert.Single(await banco.Enviar(new CadastrarAtividadeComIdentidade(90302, 90301, "Atividade Doze", 90300))));
            Assert.Equal(new NomeAtividadeJaExiste("Atividade Dez"), Assert.Single(await banco.Enviar(new CadastrarAtividade(90301, "Atividade Dez", 90300))));
            // A missing superior is reported by its identity. Each case here has only one thing
            // wrong, so these assertions don't fix the order in which the checks run.
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarAtividade(99999, "Atividade Doze", 90300))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new CadastrarAtividade(90301, "Atividade Doze", 99999))));

            // Renaming onto another row's name is refused the same way as registering it.
            Assert.Equal(new NomeAplicativoJaExiste("Aplicativo Dez"), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(90303, "Aplicativo Dez"))));
            Assert.Equal(new NomeTipoAtividadeJaExiste("Tipo Dez"), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(90304, "Tipo Dez"))));
            Assert.Equal(new NomeAtividadeJaExiste("Atividade Dez"), Assert.Single(await banco.Enviar(new AlterarNomeAtividade(90305, "Atividade Dez"))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new AlterarAplicativoAtividade(90302, 99999))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(99999, "Aplicativo Nenhum"))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(99999))));
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(99999, "Tipo Nenhum"))));
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(99999))));
            // On a missing atividade, AlterarAtividade reports AtividadeNaoEncontrada twice, as
            // many events as the two fields it changes on success.
            Assert.Equal([new AtividadeNaoEncontrada(99999), new AtividadeNaoEncontrada(99999)], await banco.Enviar(new AlterarAtividade(99999, "Atividade Nenhuma", 90300)));
            Assert.Equal(new AtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new DescadastrarAtividade(99999))));
        }

        [Fact]
        public async Task OperacaoReceitaEFrotaRecusamIdentidadeNomeESuperioresQueNaoCabem()
        {
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90400, "Aplicativo Vinte"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90401, "Tipo Vinte"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90402, 90401, "Atividade Vinte", 90400));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(90403, 90402, "Operação Vinte", null, null));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(90404, 90402, "Operação Vinte e Um", null, null));
            await banco.Enviar(new CadastrarReceitaComIdentidade(90405, "Receita Vinte", []));
            // First a duplicate identity, then a duplicate name under the same atividade, then a
            // free name under a missing atividade.
            Assert.Equal(new IdentidadeOperacaoJaExiste(90403), Assert.Single(await banco.Enviar(new CadastrarOperacaoComIdentidade(90403, 90402, "Operação Trinta", null, null))));
            Assert.Equal(new NomeOperacaoJaExiste("Operação Vinte"), Assert.Single(await banco.Enviar(new CadastrarOperacao(90402, "Operação Vinte", null, null))));
            Assert.Equal(new AtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarOperacao(99999, "Operação Trinta", null, null))));
            Assert.Equal(new NomeOperacaoJaExiste("Operação Vinte"), Assert.Single(await banco.Enviar(new AlterarNomeOperacao(90404, "Operação Vinte"))));
            // Two refusals, matching the two events AlterarOperacao can yield on success.
            Assert.Equal([new OperacaoNaoEncontrada(99999), new OperacaoNaoEncontrada(99999)], await banco.Enviar(new AlterarOperacao(99999, "Operação Nenhuma", "Risco", null)));
            Assert.Equal(new OperacaoNaoEncontrada(99999), Assert.Single(await banco.Enviar(new DescadastrarOperacao(99999))));

            // Each association command reports a missing side by its identity. Removing a pair
            // that was never made reports the pair itself.
            Assert.Equal(new ReceitaNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(99999, 90403))));
            Assert.Equal(new OperacaoNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(90405, 99999))));
            Assert.Equal(new ReceitaOperacaoNaoEncontrado(99999, 90403), Assert.Single(await banco.Enviar(new DescadastrarReceitaOperacao(99999, 90403))));
            Assert.Equal(new AtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(1, 99999))));
            Assert.Equal(new FrotaNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(99999, 90402))));
            // FrotaAtividadeNaoEncontrado keeps the command's frota-then-atividade order, unlike
            // the cadastro event.
            Assert.Equal(new FrotaAtividadeNaoEncontrado(1, 90402), Assert.Single(await banco.Enviar(new DescadastrarFrotaAtividade(1, 90402))));
        }

        [Fact]
        public async Task TipoImplementoEImplementoSaoCadastradosAlteradosEDescadastrados()
        {
            // The checklist and the empresa come from other modules and only have to exist so the
            // tipo and the implemento can refer to them.
            await banco.Enviar(new CadastrarChecklistImplementoComIdentidade(100000, "Checklist do Tipo de Implemento"));
            await banco.Enviar(new CadastrarEmpresaComIdentidade(100001, "Empresa do Implemento"));
            // The tipo event lists identidade, nome and checklist; the checklist may be null, as
            // the second registration shows.
            var tipoCadastrado = Assert.IsType<TipoImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTipoImplemento("Grade", 100000))));
            var tipo = tipoCadastrado.Identidade;
            Assert.Equal(new TipoImplementoCadastrado(tipo, "Grade", 100000), tipoCadastrado);
            Assert.Equal(new TipoImplementoCadastrado(100002, "Plantadeira", null),
                Assert.Single(await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100002, "Plantadeira", null))));
            Assert.Equal(new NomeTipoImplementoAlterado(tipo, "Grade Aradora"), Assert.Single(await banco.Enviar(new AlterarNomeTipoImplemento(tipo, "Grade Aradora"))));
            // The checklist refuses removal while the tipo refers to it. Reassociating the tipo to
            // null detaches it and is reported as a reassociation to null.
            Assert.Equal(new NaoPermitidoDescadastrarChecklistImplementoComSubordinados(100000),
                Assert.Single(await banco.Enviar(new DescadastrarChecklistImplemento(100000))));
            Assert.Equal(new ChecklistImplementoReassociado(tipo, null), Assert.Single(await banco.Enviar(new ReassociarChecklistImplemento(tipo, null))));

            // Largura goes in as 3.5f and is compared as 3.5. The halves used throughout are exact
            // in binary, so widening keeps them equal, whereas 3.3f would widen to
            // 3.2999999523162842 and fail. The event moves empresa after nome.
            var implementoCadastrado = Assert.IsType<ImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarImplemento(tipo, 100001, "Grade 24", 3.5f, 12))));
            var implemento = implementoCadastrado.Identidade;
            Assert.Equal(new ImplementoCadastrado(implemento, tipo, "Grade 24", 100001, 3.5, 12), implementoCadastrado);
            // The ComIdentidade command also puts empresa before nome. Here and in the
            // reassociation below, -1 is accepted as empresa, whereas 109999 is refused with
            // EmpresaNaoEncontrada further down.
            Assert.Equal(new ImplementoCadastrado(100003, 100002, "Plantadeira 9", -1, null, null),
                Assert.Single(await banco.Enviar(new CadastrarImplementoComIdentidade(100003, 100002, -1, "Plantadeira 9", null, null))));
            Assert.Equal(new NomeImplementoAlterado(implemento, "Grade 32"), Assert.Single(await banco.Enviar(new AlterarNomeImplemento(implemento, "Grade 32"))));
            Assert.Equal(new LarguraImplementoAlterada(implemento, 4.5), Assert.Single(await banco.Enviar(new AlterarLarguraImplemento(implemento, 4.5))));
            Assert.Equal(new TempoManobraImplementoAlterado(implemento, 20), Assert.Single(await banco.Enviar(new AlterarTempoManobraImplemento(implemento, 20))));
            // The combined change below moves the implemento back to 100001, which keeps that
            // empresa a superior, so its removal is refused.
            Assert.Equal(new EmpresaImplementoReassociada(implemento, -1), Assert.Single(await banco.Enviar(new ReassociarEmpresaImplemento(implemento, -1))));
            // AlterarImplemento yields up to four events in a fixed order: nome, largura, tempo de
            // manobra, empresa. Null clears largura and tempo and is reported as null.
            Assert.Equal([new NomeImplementoAlterado(implemento, "Grade 40"), new LarguraImplementoAlterada(implemento, null),
                    new TempoManobraImplementoAlterado(implemento, null), new EmpresaImplementoReassociada(implemento, 100001)],
                await banco.Enviar(new AlterarImplemento(implemento, "Grade 40", null, null, 100001)));
            Assert.Empty(await banco.Enviar(new AlterarImplemento(implemento, "Grade 40", null, null, 100001)));

            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(100001), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(100001))));
            // The tipo refuses while this implemento hangs from it; Plantadeira 9 belongs to the
            // other tipo and doesn't block this one.
            Assert.Equal(new NaoPermitidoDescadastrarTipoImplementoComSubordinados(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoImplemento(tipo))));
            Assert.Equal(new ImplementoDescadastrado(implemento), Assert.Single(await banco.Enviar(new DescadastrarImplemento(implemento))));
            Assert.Equal(new TipoImplementoDescadastrado(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoImplemento(tipo))));
        }

        [Fact]
        public async Task ImplementoEOTipoSaoAssociadosAOperacaoEAAtividadeAlteradosEDesassociados()
        {
            // Builds an operação under an atividade and an implemento under its tipo, so the
            // implemento can be linked to the operação and its tipo to the atividade.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(100100, "Aplicativo dos Implementos"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(100101, "Tipo de Atividade dos Implementos"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(100102, 100101, "Atividade dos Implementos", 100100));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(100103, 100102, "Operação dos Implementos", null, null));
            await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100104, "Tipo dos Implementos", null));
            await banco.Enviar(new CadastrarImplementoComIdentidade(100105, 100104, -1, "Implemento das Operações", null, null));

            // The last argument is a recommendation that the cadastro event leaves out. That event
            // lists operação before implemento, while the command, the alteration events and the
            // removal event list implemento first.
            Assert.Equal(new ImplementoOperacaoCadastrado(100103, 100105, 1800, 2000, 8, 12.5, 2100, 2300.5f, 5, 7.5),
                Assert.Single(await banco.Enviar(new CadastrarImplementoOperacao(100105, 100103, 1800, 2000, 8, 12.5f, 2100, 2300.5f, 5, 7.5f, "Baixar devagar"))));
            // All eight values are sent each time, nulls included, and the event echoes them as
            // sent.
            Assert.Equal(new CaracteristicasImplementoOperacaoAlteradas(100105, 100103, 1700, null, 6, null, 2000, null, 4, null),
                Assert.Single(await banco.Enviar(new AlterarCaracteristicasImplementoOperacao(100105, 100103, 1700, null, 6, null, 2000, null, 4, null))));
            Assert.Equal(new RecomendacaoImplementoAlterada(100105, 100103, "Erguer nas cabeceiras"),
                Assert.Single(await banco.Enviar(new AlterarRecomendacaoImplemento(100105, 100103, "Erguer nas cabeceiras"))));
            // Setting the same recommendation again yields no event.
            Assert.Empty(await banco.Enviar(new AlterarRecomendacaoImplemento(100105, 100103, "Erguer nas cabeceiras")));

            // Same pattern for tipo and atividade: atividade comes first only in the cadastro
            // event, and the recommendation "Usar lastro" is left out of it.
            Assert.Equal(new TipoImplementoAtividadeCadastrado(100102, 100104, 1500, null, 9, null, null, 2500, null, 10),
                Assert.Single(await banco.Enviar(new CadastrarTipoImplementoAtividade(100104, 100102, 1500, null, 9, null, null, 2500, null, 10, "Usar lastro"))));
            Assert.Equal(new CaracteristicasTipoImplementoAtividadeAlteradas(100104, 100102, 1600, 1900, 7, 11, 2200, 2400, 6, 8),
                Assert.Single(await banco.Enviar(new AlterarCaracteristicasTipoImplementoAtividade(100104, 100102, 1600, 1900, 7, 11, 2200, 2400, 6, 8))));
            // Unchanged values yield nothing, while setting the recommendation to null below
            // counts as a change from "Usar lastro".
            Assert.Empty(await banco.Enviar(new AlterarCaracteristicasTipoImplementoAtividade(100104, 100102, 1600, 1900, 7, 11, 2200, 2400, 6, 8)));
            Assert.Equal(new RecomendacaoTipoImplementoAlterada(100104, 100102, null),
                Assert.Single(await banco.Enviar(new AlterarRecomendacaoTipoImplemento(100104, 100102, null))));

            // Both sides of the implemento–operação link refuse removal while the link exists.
            Assert.Equal(new NaoPermitidoDescadastrarImplementoComSubordinados(100105), Assert.Single(await banco.Enviar(new DescadastrarImplemento(100105))));
            Assert.Equal(new NaoPermitidoDescadastrarOperacaoComSubordinados(100103), Assert.Single(await banco.Enviar(new DescadastrarOperacao(100103))));
            // The removal event carries the link's last state, not the values it was registered
            // with. These are the values from the alteration above (1700, 6, 2000, 4 and nulls)
            // and "Erguer nas cabeceiras".
            Assert.Equal(new ImplementoOperacaoDescadastrado(100105, 100103, 1700, null, 6, null, 2000, null, 4, null, "Erguer nas cabeceiras"),
                Assert.Single(await banco.Enviar(new DescadastrarImplementoOperacao(100105, 100103))));
            Assert.Equal(new ImplementoDescadastrado(100105), Assert.Single(await banco.Enviar(new DescadastrarImplemento(100105))));
            // The implemento is gone, yet its tipo still refuses because of its link to the
            // atividade. The operação, whose only link is gone, can now be removed.
            Assert.Equal(new NaoPermitidoDescadastrarTipoImplementoComSubordinados(100104), Assert.Single(await banco.Enviar(new DescadastrarTipoImplemento(100104))));
            Assert.Equal(new OperacaoDescadastrada(100103), Assert.Single(await banco.Enviar(new DescadastrarOperacao(100103))));
            Assert.Equal(new NaoPermitidoDescadastrarAtividadeComSubordinados(100102), Assert.Single(await banco.Enviar(new DescadastrarAtividade(100102))));
            // This removal event carries the altered characteristics but, unlike the
            // implemento–operação one, no recommendation.
            Assert.Equal(new TipoImplementoAtividadeDescadastrado(100104, 100102, 1600, 1900, 7, 11, 2200, 2400, 6, 8),
                Assert.Single(await banco.Enviar(new DescadastrarTipoImplementoAtividade(100104, 100102))));
            Assert.Equal(new AtividadeDescadastrada(100102), Assert.Single(await banco.Enviar(new DescadastrarAtividade(100102))));
            Assert.Equal(new TipoImplementoDescadastrado(100104), Assert.Single(await banco.Enviar(new DescadastrarTipoImplemento(100104))));
        }

        [Fact]
        public async Task TipoImplementoEImplementoRecusamIdentidadeNomeESuperioresQueNaoCabem()
        {
            // Two tipos and two implementos under the first, so identities and names have
            // something to collide with and renames of the second rows can be refused.
            await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100200, "Pulverizador", null));
            await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100201, "Subsolador", null));
            await banco.Enviar(new CadastrarImplementoComIdentidade(100202, 100200, -1, "Pulverizador 1", null, null));
            await banco.Enviar(new CadastrarImplementoComIdentidade(100203, 100200, -1, "Pulverizador 2", null, null));
            // Identity, name and checklist are each checked on the tipo; no test in this class
            // registers 109999.
            Assert.Equal(new IdentidadeTipoImplementoJaExiste(100200), Assert.Single(await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100200, "Roçadeira", null))));
            Assert.Equal(new NomeTipoImplementoJaExiste("Pulverizador"), Assert.Single(await banco.Enviar(new CadastrarTipoImplemento("Pulverizador", null))));
            Assert.Equal(new ChecklistImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new CadastrarTipoImplemento("Roçadeira", 109999))));
            Assert.Equal(new NomeTipoImplementoJaExiste("Pulverizador"), Assert.Single(await banco.Enviar(new AlterarNomeTipoImplemento(100201, "Pulverizador"))));
            // A missing checklist refuses the reassociation. With null instead, the command is
            // refused only because the tipo is missing.
            Assert.Equal(new ChecklistImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new ReassociarChecklistImplemento(100201, 109999))));
            Assert.Equal(new TipoImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new AlterarNomeTipoImplemento(109999, "Roçadeira"))));
            Assert.Equal(new TipoImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new ReassociarChecklistImplemento(109999, null))));
            Assert.Equal(new TipoImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new DescadastrarTipoImplemento(109999))));

            Assert.Equal(new IdentidadeImplementoJaExiste(100202),
                Assert.Single(await banco.Enviar(new CadastrarImplementoComIdentidade(100202, 100200, -1, "Pulverizador 3", null, null))));
            Assert.Equal(new NomeImplementoJaExiste("Pulverizador 1"), Assert.Single(await banco.Enviar(new CadastrarImplemento(100200, -1, "Pulverizador 1", null, null))));
            Assert.Equal(new TipoImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new CadastrarImplemento(109999, -1, "Pulverizador 3", null, null))));
            Assert.Equal(new EmpresaNaoEncontrada(109999), Assert.Single(await banco.Enviar(new CadastrarImplemento(100200, 109999, "Pulverizador 3", null, null))));
            Assert.Equal(new NomeImplementoJaExiste("Pulverizador 1"), Assert.Single(await banco.Enviar(new AlterarNomeImplemento(100203, "Pulverizador 1"))));
            Assert.Equal(new EmpresaNaoEncontrada(109999), Assert.Single(await banco.Enviar(new ReassociarEmpresaImplemento(100203, 109999))));
            // Enumerable.Repeat builds the four expected refusals, one for each event
            // AlterarImplemento can yield on success.
            Assert.Equal(Enumerable.Repeat(new ImplementoNaoEncontrado(109999), 4), await banco.Enviar(new AlterarImplemento(109999, "Pulverizador 3", 2, 2, -1)));
            Assert.Equal(new ImplementoNaoEncontrado(109999), Assert.Single(await banco.Enviar(new DescadastrarImplemento(109999))));
        }

        [Fact]
        public async Task ImplementoOperacaoETipoImplementoAtividadeRecusamSuperioresQueNaoCabem()
        {
            // Registers both sides but never links them, so every command on the pair finds
            // nothing.
            await banco.Enviar(new CadastrarAplicativoComIdentidade(100300, "Aplicativo das Recusas"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(100301, "Tipo de Atividade das Recusas"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(100302, 100301, "Atividade das Recusas", 100300));
            await banco.Enviar(new CadastrarOperacaoComIdentidade(100303, 100302, "Operação das Recusas", null, null));
            await banco.Enviar(new CadastrarTipoImplementoComIdentidade(100304, "Tipo das Recusas", null));
            await banco.Enviar(new CadastrarImplementoComIdentidade(100305, 100304, -1, "Implemento das Recusas", null, null));
            // A registration with one missing side reports just that side, with every
            // characteristic and the recommendation left null.
            Assert.Equal(new OperacaoNaoEncontrada(109999),
                Assert.Single(await banco.Enviar(new CadastrarImplementoOperacao(100305, 109999, null, null, null, null, null, null, null, null, null))));
            Assert.Equal(new ImplementoNaoEncontrado(109999),
                Assert.Single(await banco.Enviar(new CadastrarImplementoOperacao(109999, 100303, null, null, null, null, null, null, null, null, null))));
            // Altering, changing the recommendation of, or removing a pair that was never
            // registered reports the pair, implemento then operação.
            Assert.Equal(new ImplementoOperacaoNaoEncontrado(100305, 100303),
                Assert.Single(await banco.Enviar(new AlterarCaracteristicasImplementoOperacao(100305, 100303, 1, null, null, null, null, null, null, null))));
            Assert.Equal(new ImplementoOperacaoNaoEncontrado(100305, 100303), Assert.Single(await banco.Enviar(new AlterarRecomendacaoImplemento(100305, 100303, "Nada"))));
            Assert.Equal(new ImplementoOperacaoNaoEncontrado(100305, 100303), Assert.Single(await banco.Enviar(new DescadastrarImplementoOperacao(100305, 100303))));

            Assert.Equal(new AtividadeNaoEncontrada(109999),
                Assert.Single(await banco.Enviar(new CadastrarTipoImplementoAtividade(100304, 109999, null, null, null, null, null, null, null, null, null))));
            Assert.Equal(new TipoImplementoNaoEncontrado(109999),
                Assert.Single(await banco.Enviar(new CadastrarTipoImplementoAtividade(109999, 100302, null, null, null, null, null, null, null, null, null))));
            // The same holds for tipo de implemento and atividade, with the tipo first.
            Assert.Equal(new TipoImplementoAtividadeNaoEncontrado(100304, 100302),
                Assert.Single(await banco.Enviar(new AlterarCaracteristicasTipoImplementoAtividade(100304, 100302, 1, null, null, null, null, null, null, null))));
            Assert.Equal(new TipoImplementoAtividadeNaoEncontrado(100304, 100302),
                Assert.Single(await banco.Enviar(new AlterarRecomendacaoTipoImplemento(100304, 100302, "Nada"))));
            Assert.Equal(new TipoImplementoAtividadeNaoEncontrado(100304, 100302),
                Assert.Single(await banco.Enviar(new DescadastrarTipoImplementoAtividade(100304, 100302))));
        }
    }
}
