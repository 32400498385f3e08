/*
 * Commands for people: register under an IdentidadeEmpresa with access level, login and password,
 * optionally with a chosen Identidade or with an Idioma, change all or single fields, move to
 * another Empresa, reset login or password, remove, and query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas
{
    public record CadastrarPessoa(string Nome, int IdentidadeEmpresa, int NivelAcesso, string Login, string Senha) : Command;

    public sealed record CadastrarPessoaComIdentidade(int Identidade, string Nome, int IdentidadeEmpresa, int NivelAcesso, string Login, string Senha)
        : CadastrarPessoa(Nome, IdentidadeEmpresa, NivelAcesso, Login, Senha);

    /// <summary>
    /// Derives from Command, not from CadastrarPessoa, so it is not assignable to that command; it
    /// adds Idioma.
    /// </summary>
    public sealed record CadastrarPessoaCompleta(string Nome, int IdentidadeEmpresa, int NivelAcesso, string Login, string Senha, string Idioma) : Command;

    /// <summary>
    /// Carries no login or password; those have their own Redefinir commands.
    /// </summary>
    public sealed record AlterarPessoa(int Identidade, string NovoNome, string Idioma, int NivelAcesso, int NovaEmpresa) : Command;

    public sealed record AlterarNomePessoa(int Identidade, string NovoNome) : Command;

    public sealed record AlterarIdiomaPessoa(int Identidade, string Idioma) : Command;

    public sealed record AlterarNivelAcessoPessoa(int Identidade, int NovoNivelAcesso) : Command;

    public sealed record ReassociarEmpresaPessoa(int Identidade, int IdentidadeEmpresa) : Command;

    public sealed record RedefinirLoginPessoa(int Identidade, string Login) : Command;

    public sealed record RedefinirSenhaPessoa(int Identidade, string Senha) : Command;

    public sealed record DescadastrarPessoa(int Identidade) : Command;

    public sealed record ObterSomaReferenciasPessoa(int Identidade) : Query<SomaReferenciasPessoa>;
}
