/*
 * Models a person as a named aggregate bound to a company, with an access level, a login
 * credential and a language, each changed by its own method through Alteracao.Aplicar. The
 * repository adds LoginExiste beside the named-repository operations.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa
{
    /// <summary>
    /// Records give login and password value equality, so two wrappers of the same text compare
    /// equal.
    /// </summary>
    public sealed record LoginUsuario(string Valor);

    public sealed record SenhaUsuario(string Valor);

    public sealed record CredencialPessoa(LoginUsuario Login, SenhaUsuario Senha);

    public sealed class Pessoa(IdentidadePessoa identidade, NomeEntidade nome, IdentidadeEmpresa empresa, NivelAcesso nivelAcesso, CredencialPessoa credencial)
        : AgregadoNomeado<IdentidadePessoa>(identidade, nome)
    {
        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        public NivelAcesso NivelAcesso { get; private set; } = nivelAcesso;

        public CredencialPessoa Credencial { get; private set; } = credencial;

        /// <summary>
        /// Not a constructor argument, so it stays null until AlterarIdioma is called.
        /// </summary>
        public Idioma Idioma { get; private set; }

        public DomainEventCollection AlterarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);

        public DomainEventCollection AlterarNivelAcesso(NivelAcesso novoNivelAcesso) =>
            Alteracao.Aplicar(NivelAcesso, novoNivelAcesso, valor => NivelAcesso = valor);

        public DomainEventCollection AlterarIdioma(Idioma novoIdioma) => Alteracao.Aplicar(Idioma, novoIdioma, valor => Idioma = valor);

        /// <summary>
        /// Only the login part is handed to Aplicar as old and new value; the setter replaces the
        /// whole credential with a with-copy, so the password inside it carries over unchanged.
        /// RedefinirSenha mirrors this for the password.
        /// </summary>
        public DomainEventCollection RedefinirLogin(LoginUsuario novoLogin) =>
            Alteracao.Aplicar(Credencial.Login, novoLogin, valor => Credencial = Credencial with { Login = valor });

        public DomainEventCollection RedefinirSenha(SenhaUsuario novaSenha) =>
            Alteracao.Aplicar(Credencial.Senha, novaSenha, valor => Credencial = Credencial with { Senha = valor });
    }

    public interface RepositorioPessoa : RepositorioNomeado<Pessoa, IdentidadePessoa>
    {
        Task<bool> LoginExiste(LoginUsuario login, CancellationToken cancellationToken);
    }
}
