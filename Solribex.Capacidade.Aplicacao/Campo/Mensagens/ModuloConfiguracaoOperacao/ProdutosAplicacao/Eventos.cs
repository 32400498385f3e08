/*
 * Events for a ProdutoAplicacao. Creation reports an Identidade plus its ConfiguracaoOperacao and
 * name, removal repeats the name, and refusals cover a duplicate name or an unknown identity.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos
{
    public sealed record ProdutoAplicacaoCadastrado(int Identidade, int ConfiguracaoOperacao, string Nome) : EventMessage;

    public sealed record NomeProdutoAplicacaoJaExiste(string Nome) : EventMessage;

    public sealed record ProdutoAplicacaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeProdutoAplicacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record ProdutoAplicacaoDescadastrado(int Identidade, string Nome) : EventMessage;
}
