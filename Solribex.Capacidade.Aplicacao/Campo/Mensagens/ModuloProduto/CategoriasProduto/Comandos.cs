/*
 * Command and Query records for CategoriaProduto, which has only a Nome.
 * CadastrarCategoriaProdutoComIdentidade passes Nome to the base command and adds Identidade, so a
 * test for CadastrarCategoriaProduto also matches it.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto
{
    public record CadastrarCategoriaProduto(string Nome) : Command;

    public sealed record CadastrarCategoriaProdutoComIdentidade(int Identidade, string Nome) : CadastrarCategoriaProduto(Nome);

    public sealed record AlterarNomeCategoriaProduto(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarCategoriaProduto(int Identidade) : Command;

    public sealed record ObterSomaReferenciasCategoriaProduto(int Identidade) : Query<SomaReferenciasCategoriaProduto>;
}
