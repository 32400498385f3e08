using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;

namespace Solribex.Capacidade.Testes
{
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloEmpresaTestes(BancoTeste banco)
    {
        [Fact]
        public async Task EmpresaECadastradaRenomeadaAlteradaEDescadastrada()
        {
            var empresa = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Um")))).Identidade;

            Assert.Equal(new NomeEmpresaAlterado(empresa, "Empresa Dois"), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(empresa, "Empresa Dois"))));
            Assert.Equal(new NomeEmpresaAlterado(empresa, "Empresa Três"), Assert.Single(await banco.Enviar(new AlterarEmpresa(empresa, "Empresa Três"))));
            Assert.Equal(new EmpresaDescadastrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
            Assert.Equal(new EmpresaNaoEncontrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
        }

        [Fact]
        public async Task EmpresaNaoRepeteIdentidadeNemNome()
        {
            Assert.Equal(new EmpresaCadastrada(7001, "Empresa Sete"), Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(7001, "Empresa Sete"))));
            Assert.Equal(new IdentidadeEmpresaJaExiste(7001), Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(7001, "Empresa Oito"))));
            Assert.Equal(new NomeEmpresaJaExiste("Empresa Sete"), Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Sete"))));
            Assert.Equal(new NomeEmpresaJaExiste("Solribex"), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(7001, "Solribex"))));
            Assert.Empty(await banco.Enviar(new AlterarNomeEmpresa(7001, "Empresa Sete")));
            Assert.Equal(new EmpresaNaoEncontrada(7999), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(7999, "Empresa Nenhuma"))));
        }
    }
}
