/*
 * Checks the person commands end to end through banco.Enviar, which takes one command and returns
 * the list of result events it produced, so each assertion fixes both the type and the values of
 * what came back. The first test takes one person through registration, edits, company
 * reassociation, login and password changes and removal, and shows that a linked company cannot be
 * removed. The second test covers refusals: duplicate identity, name and login, an absent company
 * or person, and registration at level 1.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Classes in the same xUnit collection share the BancoTeste fixture, so records left by one
    /// test are visible to the others; each test here uses its own names, logins and identities,
    /// and treats 69999 as never registered.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloPessoaTestes(BancoTeste banco)
    {
        [Fact]
        public async Task PessoaECadastradaAlteradaReassociadaRedefinidaEDescadastrada()
        {
            var empresa = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa das Pessoas")))).Identidade;
            var eventos = await banco.Enviar(new CadastrarPessoaCompleta("Pessoa Um", -1, 0, "pessoa.um", "senha1", "pt-BR"));
            var pessoa = Assert.IsType<PessoaCadastrada>(eventos[0]).Identidade;
            // CadastrarPessoaCompleta yields two events in this order, the registration and then
            // the language, and the sequence comparison depends on that order.
            Assert.Equal([new PessoaCadastrada(pessoa, "Pessoa Um", -1, 0, "pessoa.um"), new IdiomaPessoaAlterado(pessoa, "pt-BR")], eventos);
            // The text of the registration event must not contain the password that was sent.
            Assert.DoesNotContain("senha1", eventos[0].ToString());

            Assert.Equal(new NomePessoaAlterado(pessoa, "Pessoa Dois"), Assert.Single(await banco.Enviar(new AlterarNomePessoa(pessoa, "Pessoa Dois"))));
            Assert.Equal(new NivelAcessoPessoaAlterado(pessoa, 1), Assert.Single(await banco.Enviar(new AlterarNivelAcessoPessoa(pessoa, 1))));
            Assert.Equal(new EmpresaPessoaReassociada(pessoa, empresa), Assert.Single(await banco.Enviar(new ReassociarEmpresaPessoa(pessoa, empresa))));
            // While the person is linked to the company, removing the company is refused; the same
            // command succeeds at the end, once the person is gone.
            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
            // AlterarPessoa emits one event per field that differs, in the fixed order name,
            // language, level, company; passing -1 as company counts as a change from the company
            // set above.
            Assert.Equal(["NomePessoaAlterado", "IdiomaPessoaAlterado", "NivelAcessoPessoaAlterado", "EmpresaPessoaReassociada"],
                (await banco.Enviar(new AlterarPessoa(pessoa, "Pessoa Três", "en-US", 0, -1))).Select(evento => evento.GetType().Name));
            // Sending identical values again yields no events at all.
            Assert.Empty(await banco.Enviar(new AlterarPessoa(pessoa, "Pessoa Três", "en-US", 0, -1)));

            Assert.Equal(new LoginPessoaRedefinido(pessoa, "pessoa.tres"), Assert.Single(await banco.Enviar(new RedefinirLoginPessoa(pessoa, "pessoa.tres"))));
            // Login uniqueness is checked against the login as just redefined, so the new person
            // is refused.
            Assert.Equal(new LoginUsuarioJaExiste("pessoa.tres"), Assert.Single(await banco.Enviar(new CadastrarPessoa("Pessoa Quatro", -1, 0, "pessoa.tres", "s"))));
            Assert.Equal(new SenhaPessoaRedefinida(pessoa), Assert.Single(await banco.Enviar(new RedefinirSenhaPessoa(pessoa, "senha2"))));
            // Sending the same password again produces no event, as with the other unchanged
            // values.
            Assert.Empty(await banco.Enviar(new RedefinirSenhaPessoa(pessoa, "senha2")));
            Assert.Equal(new PessoaDescadastrada(pessoa), Assert.Single(await banco.Enviar(new DescadastrarPessoa(pessoa))));
            Assert.Equal(new EmpresaDescadastrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
        }

        [Fact]
        public async Task PessoaRecusaIdentidadeNomeEmpresaAdministradorELoginQueNaoCabem()
        {
            // With an explicit identity, the event carries that identity, 60001, unchanged.
            Assert.Equal(new PessoaCadastrada(60001, "Pessoa Seis", -1, 0, "pessoa.seis"),
                Assert.Single(await banco.Enviar(new CadastrarPessoaComIdentidade(60001, "Pessoa Seis", -1, 0, "pessoa.seis", "s"))));
            Assert.IsType<PessoaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarPessoaComIdentidade(60002, "Pessoa Sete", -1, 0, "pessoa.sete", "s"))));
            Assert.Equal(new IdentidadePessoaJaExiste(60001), Assert.Single(await banco.Enviar(new CadastrarPessoaComIdentidade(60001, "Pessoa Oito", -1, 0, "pessoa.oito", "s"))));
            // The login pessoa.oito is still free because the previous command was refused and
            // stored nothing, so the name is the only conflict.
            Assert.Equal(new NomePessoaJaExiste("Pessoa Seis"), Assert.Single(await banco.Enviar(new CadastrarPessoa("Pessoa Seis", -1, 0, "pessoa.oito", "s"))));
            Assert.Equal(new NomePessoaJaExiste("Pessoa Seis"), Assert.Single(await banco.Enviar(new AlterarNomePessoa(60002, "Pessoa Seis"))));
            // The commands from here on all reuse the name Pessoa Oito and each expects one
            // distinct refusal, which holds only because no earlier refused command left a record
            // behind.
            Assert.Equal(new EmpresaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new CadastrarPessoa("Pessoa Oito", 69999, 0, "pessoa.oito", "s"))));
            Assert.Equal(new EmpresaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new ReassociarEmpresaPessoa(60001, 69999))));
            // Level 1 is refused at registration, although AlterarNivelAcessoPessoa accepts 1 for
            // an existing person in the first test.
            Assert.Equal(new NaoPermitidoCadastrarAdministrador(), Assert.Single(await banco.Enviar(new CadastrarPessoa("Pessoa Oito", -1, 1, "pessoa.oito", "s"))));
            Assert.Equal(new LoginUsuarioJaExiste("pessoa.seis"), Assert.Single(await banco.Enviar(new CadastrarPessoa("Pessoa Oito", -1, 0, "pessoa.seis", "s"))));

            // Every command that addresses an absent person answers PessoaNaoEncontrada with the
            // requested identity, whatever its other arguments.
            Assert.Equal(new PessoaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new AlterarIdiomaPessoa(69999, "pt-BR"))));
            Assert.Equal(new PessoaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new AlterarNivelAcessoPessoa(69999, 0))));
            Assert.Equal(new PessoaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new RedefinirLoginPessoa(69999, "pessoa.nenhuma"))));
            Assert.Equal(new PessoaNaoEncontrada(69999), Assert.Single(await banco.Enviar(new DescadastrarPessoa(69999))));
        }
    }
}
