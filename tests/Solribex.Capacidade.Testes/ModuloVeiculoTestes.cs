using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Testes
{
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloVeiculoTestes(BancoTeste banco)
    {
        [Fact]
        public async Task FrotaECadastradaRenomeadaReassociadaEDescadastrada()
        {
            await banco.Servico<RepositorioChecklistVeiculo>().Adicionar(new ChecklistVeiculo(new(7150), new("Checklist Frota")), default(CancellationToken).ToWorkContext());
            var frota = Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrota("Frota Um", null)))).Identidade;

            Assert.Equal(new FrotaCadastrada(7101, "Frota Sete"), Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7101, "Frota Sete", 7150))));
            Assert.Equal(new NomeFrotaAlterado(frota, "Frota Dois"), Assert.Single(await banco.Enviar(new AlterarNomeFrota(frota, "Frota Dois"))));
            Assert.Equal(new ChecklistVeiculoReassociado(frota, 7150), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(frota, 7150))));
            Assert.Empty(await banco.Enviar(new ReassociarChecklistVeiculo(frota, 7150)));
            Assert.Equal(new ChecklistVeiculoReassociado(7101, null), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7101, null))));
            Assert.Equal(new FrotaDescadastrada(frota), Assert.Single(await banco.Enviar(new DescadastrarFrota(frota))));
        }

        [Fact]
        public async Task FrotaRecusaIdentidadeNomeEChecklistQueNaoCabem()
        {
            Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7102, "Frota Oito", null))));
            Assert.Equal(new IdentidadeFrotaJaExiste(7102), Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7102, "Frota Nove", null))));
            Assert.Equal(new NomeFrotaJaExiste("Tratores"), Assert.Single(await banco.Enviar(new AlterarNomeFrota(7102, "Tratores"))));
            Assert.Equal(new ChecklistVeiculoNaoEncontrado(7199), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7102, 7199))));
            Assert.Equal(new FrotaNaoEncontrada(7199), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7199, null))));
            Assert.Equal(new FrotaNaoEncontrada(7199), Assert.Single(await banco.Enviar(new DescadastrarFrota(7199))));
        }
    }
}
