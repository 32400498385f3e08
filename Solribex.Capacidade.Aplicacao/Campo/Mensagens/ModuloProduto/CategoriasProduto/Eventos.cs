/*
 * EventMessage records for CategoriaProduto, each holding just the Identidade or Nome that
 * identifies its outcome. The creation record pairs both, and NomeCategoriaProdutoAlterado carries
 * the Identidade with NovoNome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Eventos
{
    public sealed record CategoriaProdutoCadastrada(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeCategoriaProdutoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeCategoriaProdutoJaExiste(string Nome) : EventMessage;

    public sealed record CategoriaProdutoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeCategoriaProdutoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarCategoriaProdutoComSubordinados(int Identidade) : EventMessage;

    public sealed record CategoriaProdutoDescadastrada(int Identidade) : EventMessage;
}
