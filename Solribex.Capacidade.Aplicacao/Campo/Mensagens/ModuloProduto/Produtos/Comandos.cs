/*
 * Command and Query records for Produto, whose values are an IdentidadeTipo, a Nome and a Unidade.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos
{
    public record CadastrarProduto(int IdentidadeTipo, string Nome, string Unidade) : Command;

    /// <summary>
    /// Adds Identidade to the base values; a test for CadastrarProduto also matches it.
    /// </summary>
    public sealed record CadastrarProdutoComIdentidade(int Identidade, int IdentidadeTipo, string Nome, string Unidade)
        : CadastrarProduto(IdentidadeTipo, Nome, Unidade);

    /// <summary>
    /// Carries both new values at once, while AlterarNomeProduto and AlterarUnidadeProduto carry
    /// one each.
    /// </summary>
    public sealed record AlterarProduto(int Identidade, string NovoNome, string NovaUnidade) : Command;

    public sealed record AlterarNomeProduto(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeProduto(int Identidade, string NovaUnidade) : Command;

    public sealed record DescadastrarProduto(int Identidade) : Command;

    public sealed record ObterSomaReferenciasProduto(int Identidade) : Query<SomaReferenciasProduto>;
}
