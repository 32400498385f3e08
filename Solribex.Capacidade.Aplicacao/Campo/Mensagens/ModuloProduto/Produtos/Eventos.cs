/*
 * EventMessage records for Produto, each carrying only what identifies its outcome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Eventos
{
    /// <summary>
    /// The value the command calls IdentidadeTipo is named TipoProduto here, so named arguments and
    /// property reads differ between the two records.
    /// </summary>
    public sealed record ProdutoCadastrado(int Identidade, int TipoProduto, string Nome, string Unidade) : EventMessage;

    public sealed record IdentidadeProdutoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeProdutoJaExiste(string Nome) : EventMessage;

    public sealed record ProdutoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeProdutoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeProdutoAlterado(int Identidade, string NovaUnidade) : EventMessage;

    public sealed record NaoPermitidoDescadastrarProdutoComSubordinados(int Identidade) : EventMessage;

    public sealed record ProdutoDescadastrado(int Identidade) : EventMessage;
}
