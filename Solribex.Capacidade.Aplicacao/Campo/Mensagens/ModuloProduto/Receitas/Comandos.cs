/*
 * Command and Query records for Receita, whose items pair a ReferenciaProduto with a Concentracao
 * double.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas
{
    /// <summary>
    /// Not a message itself; it serves only as an element of the item arrays.
    /// </summary>
    public sealed record ItemReceitaReceita(ReferenciaProduto Produto, double Concentracao);

    /// <summary>
    /// Record equality compares ItemsReceita by array reference, so two commands with identical
    /// items in separate arrays are not equal.
    /// </summary>
    public record CadastrarReceita(string Nome, ItemReceitaReceita[] ItemsReceita) : Command;

    public sealed record CadastrarReceitaComIdentidade(int Identidade, string Nome, ItemReceitaReceita[] ItemsReceita) : CadastrarReceita(Nome, ItemsReceita);

    public sealed record AlterarNomeReceita(int Identidade, string NovoNome) : Command;

    public sealed record AlterarItemsReceita(int Identidade, ItemReceitaReceita[] NovosItems) : Command;

    public sealed record DescadastrarReceita(int Identidade) : Command;

    public sealed record ObterSomaReferenciasReceita(int Identidade) : Query<SomaReferenciasReceita>;
}
