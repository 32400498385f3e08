/*
 * Event messages about people, each a sealed record deriving from EventMessage, so two with equal
 * fields are equal. One records a registration with identity, name, company, access level and
 * login. Others give why a registration or removal was refused, such as an identity, name or login
 * already taken, or subordinates. One records each changed field, and one a removal. The server
 * answers with each event's type name, so renaming a record changes what callers receive.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos
{
    public sealed record PessoaCadastrada(int Identidade, string Nome, int IdentidadeEmpresa, int NivelAcesso, string Login) : EventMessage;

    public sealed record IdentidadePessoaJaExiste(int Identidade) : EventMessage;

    public sealed record NomePessoaJaExiste(string Nome) : EventMessage;

    public sealed record NaoPermitidoCadastrarAdministrador : EventMessage;

    public sealed record LoginUsuarioJaExiste(string Login) : EventMessage;

    public sealed record PessoaNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomePessoaAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record IdiomaPessoaAlterado(int Identidade, string NovoIdioma) : EventMessage;

    public sealed record NivelAcessoPessoaAlterado(int Identidade, int NovoNivelAcesso) : EventMessage;

    public sealed record EmpresaPessoaReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    public sealed record LoginPessoaRedefinido(int Identidade, string NovoLogin) : EventMessage;

    public sealed record SenhaPessoaRedefinida(int Identidade) : EventMessage;

    public sealed record NaoPermitidoDescadastrarPessoaComSubordinados(int Identidade) : EventMessage;

    public sealed record PessoaDescadastrada(int Identidade) : EventMessage;
}
