using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;

namespace Solribex.Capacidade.Testes
{
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloAtividadeTestes(BancoTeste banco)
    {
        [Fact]
        public async Task AplicativoTipoEAtividadeSaoCadastradosAlteradosEDescadastrados()
        {
            var aplicativo = Assert.IsType<AplicativoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarAplicativo("Aplicativo Um")))).Identidade;
            Assert.Equal(new AplicativoCadastrado(90001, "Aplicativo Dois"), Assert.Single(await banco.Enviar(new CadastrarAplicativoComIdentidade(90001, "Aplicativo Dois"))));
            var tipo = Assert.IsType<TipoAtividadeCadastrada>(Assert.Single(await banco.Enviar(new CadastrarTipoAtividade("Tipo Um")))).Identidade;
            Assert.Equal(new TipoAtividadeCadastrada(90002, "Tipo Dois"), Assert.Single(await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90002, "Tipo Dois"))));
            var atividade = Assert.IsType<AtividadeCadastrada>(Assert.Single(await banco.Enviar(new CadastrarAtividade(tipo, "Atividade Um", aplicativo)))).Identidade;
            Assert.Equal(new AtividadeCadastrada(90003, 90002, "Atividade Dois", 90001),
                Assert.Single(await banco.Enviar(new CadastrarAtividadeComIdentidade(90003, 90002, "Atividade Dois", 90001))));

            Assert.Equal(new NomeAplicativoAlterado(aplicativo, "Aplicativo Três"), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(aplicativo, "Aplicativo Três"))));
            Assert.Equal(new NomeTipoAtividadeAlterado(tipo, "Tipo Três"), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(tipo, "Tipo Três"))));
            Assert.Equal(new AplicativoAtividadeAlterado(atividade, 90001), Assert.Single(await banco.Enviar(new AlterarAplicativoAtividade(atividade, 90001))));
            Assert.Equal([new NomeAtividadeAlterado(atividade, "Atividade Três"), new AplicativoAtividadeAlterado(atividade, aplicativo)],
                await banco.Enviar(new AlterarAtividade(atividade, "Atividade Três", aplicativo)));
            Assert.Empty(await banco.Enviar(new AlterarAtividade(atividade, "Atividade Três", aplicativo)));

            Assert.Equal(new NaoPermitidoDescadastrarAplicativoComSubordinados(aplicativo), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(aplicativo))));
            Assert.Equal(new NaoPermitidoDescadastrarTipoAtividadeComSubordinados(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(tipo))));
            Assert.Equal(new AtividadeDescadastrada(atividade), Assert.Single(await banco.Enviar(new DescadastrarAtividade(atividade))));
            Assert.Equal(new TipoAtividadeDescadastrada(tipo), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(tipo))));
            Assert.Equal(new AplicativoDescadastrado(aplicativo), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(aplicativo))));
        }

        [Fact]
        public async Task OperacaoECadastradaAlteradaEDescadastrada()
        {
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90100, "Aplicativo da Operação"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90101, "Tipo da Operação"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90102, 90101, "Atividade da Operação", 90100));
            var cadastrada = Assert.IsType<OperacaoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarOperacao(90102, "Operação Um", "Queda", "Cinto"))));
            var operacao = cadastrada.Identidade;
            Assert.Equal(new OperacaoCadastrada(operacao, 90102, "Operação Um", "Queda", "Cinto"), cadastrada);
            Assert.Equal(new OperacaoCadastrada(90103, 90102, "Operação Dois", null, null),
                Assert.Single(await banco.Enviar(new CadastrarOperacaoComIdentidade(90103, 90102, "Operação Dois", null, null))));

            Assert.Equal(new NomeOperacaoAlterado(operacao, "Operação Três"), Assert.Single(await banco.Enviar(new AlterarNomeOperacao(operacao, "Operação Três"))));
            Assert.Equal(new RecomendacaoOperacaoAlterada(operacao, "Ruído", "Protetor"),
                Assert.Single(await banco.Enviar(new AlterarRecomendacaoOperacao(operacao, "Ruído", "Protetor"))));
            Assert.Equal([new NomeOperacaoAlterado(operacao, "Operação Quatro"), new RecomendacaoOperacaoAlterada(operacao, null, null)],
                await banco.Enviar(new AlterarOperacao(operacao, "Operação Quatro", null, null)));
            Assert.Empty(await banco.Enviar(new AlterarOperacao(operacao, "Operação Quatro", null, null)));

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
            Assert.IsType<ReceitaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarReceitaComIdentidade(90204, "Receita da Operação", []))));
            Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(90205, "Frota da Atividade", null))));

            Assert.Equal(new ReceitaOperacaoCadastrado(90204, 90203), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(90204, 90203))));
            Assert.Equal(new FrotaAtividadeCadastrado(90202, 90205), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(90205, 90202))));

            Assert.Equal(new NaoPermitidoDescadastrarOperacaoComSubordinados(90203), Assert.Single(await banco.Enviar(new DescadastrarOperacao(90203))));
            Assert.Equal(new NaoPermitidoDescadastrarReceitaComSubordinados(90204), Assert.Single(await banco.Enviar(new DescadastrarReceita(90204))));
            Assert.Equal(new NaoPermitidoDescadastrarFrotaComSubordinados(90205), Assert.Single(await banco.Enviar(new DescadastrarFrota(90205))));
            Assert.Equal(new ReceitaOperacaoDescadastrado(90204, 90203), Assert.Single(await banco.Enviar(new DescadastrarReceitaOperacao(90204, 90203))));
            Assert.Equal(new OperacaoDescadastrada(90203), Assert.Single(await banco.Enviar(new DescadastrarOperacao(90203))));
            Assert.Equal(new NaoPermitidoDescadastrarAtividadeComSubordinados(90202), Assert.Single(await banco.Enviar(new DescadastrarAtividade(90202))));
            Assert.Equal(new FrotaAtividadeDescadastrado(90205, 90202), Assert.Single(await banco.Enviar(new DescadastrarFrotaAtividade(90205, 90202))));
            Assert.Equal(new AtividadeDescadastrada(90202), Assert.Single(await banco.Enviar(new DescadastrarAtividade(90202))));
            Assert.Equal(new FrotaDescadastrada(90205), Assert.Single(await banco.Enviar(new DescadastrarFrota(90205))));
        }

        [Fact]
        public async Task AplicativoTipoEAtividadeRecusamIdentidadeNomeESuperioresQueNaoCabem()
        {
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90300, "Aplicativo Dez"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90301, "Tipo Dez"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90302, 90301, "Atividade Dez", 90300));
            await banco.Enviar(new CadastrarAplicativoComIdentidade(90303, "Aplicativo Onze"));
            await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90304, "Tipo Onze"));
            await banco.Enviar(new CadastrarAtividadeComIdentidade(90305, 90301, "Atividade Onze", 90300));
            Assert.Equal(new IdentidadeAplicativoJaExiste(90300), Assert.Single(await banco.Enviar(new CadastrarAplicativoComIdentidade(90300, "Aplicativo Doze"))));
            Assert.Equal(new NomeAplicativoJaExiste("Aplicativo Dez"), Assert.Single(await banco.Enviar(new CadastrarAplicativo("Aplicativo Dez"))));
            Assert.Equal(new IdentidadeTipoAtividadeJaExiste(90301), Assert.Single(await banco.Enviar(new CadastrarTipoAtividadeComIdentidade(90301, "Tipo Doze"))));
            Assert.Equal(new NomeTipoAtividadeJaExiste("Tipo Dez"), Assert.Single(await banco.Enviar(new CadastrarTipoAtividade("Tipo Dez"))));
            Assert.Equal(new IdentidadeAtividadeJaExiste(90301, 90302),
                Assert.Single(await banco.Enviar(new CadastrarAtividadeComIdentidade(90302, 90301, "Atividade Doze", 90300))));
            Assert.Equal(new NomeAtividadeJaExiste("Atividade Dez"), Assert.Single(await banco.Enviar(new CadastrarAtividade(90301, "Atividade Dez", 90300))));
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarAtividade(99999, "Atividade Doze", 90300))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new CadastrarAtividade(90301, "Atividade Doze", 99999))));

            Assert.Equal(new NomeAplicativoJaExiste("Aplicativo Dez"), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(90303, "Aplicativo Dez"))));
            Assert.Equal(new NomeTipoAtividadeJaExiste("Tipo Dez"), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(90304, "Tipo Dez"))));
            Assert.Equal(new NomeAtividadeJaExiste("Atividade Dez"), Assert.Single(await banco.Enviar(new AlterarNomeAtividade(90305, "Atividade Dez"))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new AlterarAplicativoAtividade(90302, 99999))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new AlterarNomeAplicativo(99999, "Aplicativo Nenhum"))));
            Assert.Equal(new AplicativoNaoEncontrado(99999), Assert.Single(await banco.Enviar(new DescadastrarAplicativo(99999))));
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new AlterarNomeTipoAtividade(99999, "Tipo Nenhum"))));
            Assert.Equal(new TipoAtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new DescadastrarTipoAtividade(99999))));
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
            Assert.Equal(new IdentidadeOperacaoJaExiste(90403), Assert.Single(await banco.Enviar(new CadastrarOperacaoComIdentidade(90403, 90402, "Operação Trinta", null, null))));
            Assert.Equal(new NomeOperacaoJaExiste("Operação Vinte"), Assert.Single(await banco.Enviar(new CadastrarOperacao(90402, "Operação Vinte", null, null))));
            Assert.Equal(new AtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarOperacao(99999, "Operação Trinta", null, null))));
            Assert.Equal(new NomeOperacaoJaExiste("Operação Vinte"), Assert.Single(await banco.Enviar(new AlterarNomeOperacao(90404, "Operação Vinte"))));
            Assert.Equal([new OperacaoNaoEncontrada(99999), new OperacaoNaoEncontrada(99999)], await banco.Enviar(new AlterarOperacao(99999, "Operação Nenhuma", "Risco", null)));
            Assert.Equal(new OperacaoNaoEncontrada(99999), Assert.Single(await banco.Enviar(new DescadastrarOperacao(99999))));

            Assert.Equal(new ReceitaNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(99999, 90403))));
            Assert.Equal(new OperacaoNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarReceitaOperacao(90405, 99999))));
            Assert.Equal(new ReceitaOperacaoNaoEncontrado(99999, 90403), Assert.Single(await banco.Enviar(new DescadastrarReceitaOperacao(99999, 90403))));
            Assert.Equal(new AtividadeNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(1, 99999))));
            Assert.Equal(new FrotaNaoEncontrada(99999), Assert.Single(await banco.Enviar(new CadastrarFrotaAtividade(99999, 90402))));
            Assert.Equal(new FrotaAtividadeNaoEncontrado(1, 90402), Assert.Single(await banco.Enviar(new DescadastrarFrotaAtividade(1, 90402))));
        }
    }
}
