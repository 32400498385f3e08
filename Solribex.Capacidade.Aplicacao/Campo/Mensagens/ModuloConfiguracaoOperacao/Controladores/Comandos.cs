/*
 * Commands for a Controlador under a SecaoProdutoAplicacao, with a name and a short
 * NumeroControlador ranging from -32768 to 32767. Passing an int variable needs an explicit cast,
 * and in an unchecked context (short)40000 wraps to -25536.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores
{
    public sealed record CadastrarControlador(int IdentidadeSecaoProdutoAplicacao, string Nome, short NumeroControlador) : Command;

    public sealed record AlterarNomeControlador(int Identidade, string NovoNome) : Command;

    public sealed record AlterarNumeroControlador(int Identidade, short NovoNumeroControlador) : Command;

    public sealed record DescadastrarControlador(int Identidade) : Command;
}
