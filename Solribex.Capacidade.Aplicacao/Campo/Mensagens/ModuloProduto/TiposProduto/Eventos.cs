/*
 * EventMessage records for TipoProduto, each carrying only what identifies its outcome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Eventos
{
    /// <summary>
    /// The command's IdentidadeCategoria is named CategoriaProduto here.
    /// </summary>
    public sealed record TipoProdutoCadastrado(int Identidade, int CategoriaProduto, string Nome) : EventMessage;

    /// <summary>
    /// Puts Identidade first and the IdentidadeCategoria second, the reverse of
    /// IdentidadeMicroPlanejamentoJaExiste, which puts the parent first.
    /// </summary>
    public sealed record IdentidadeTipoProdutoJaExiste(int Identidade, int IdentidadeCategoria) : EventMessage;

    public sealed record NomeTipoProdutoJaExiste(string Nome) : EventMessage;

    public sealed record TipoProdutoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoProdutoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoProdutoComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoProdutoDescadastrado(int Identidade) : EventMessage;
}
