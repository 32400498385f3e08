/*
 * Commands that register, update and remove a recipe attached to an operational contract. Each
 * recipe is addressed by three identities: recipe, service order and operation. The dosage per
 * hectare, total product and controller number are all nullable. They can be set together or one
 * at a time through the single-field commands.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional
{
    /// <summary>
    /// Positional order here puts NumeroControlador before DosagemHectare, so callers building it
    /// positionally must follow this order.
    /// </summary>
    public sealed record CadastrarReceitaContratoOperacional(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, short? NumeroControlador, float? DosagemHectare, float? TotalProduto) : Command;

    /// <summary>
    /// Unlike the registration command, NovoNumeroControlador comes last, after the dosage and
    /// total.
    /// </summary>
    public sealed record AlterarReceitaContratoOperacional(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? NovaDosagemHectare, float? NovoTotalProduto, short? NovoNumeroControlador)
        : Command;

    public sealed record AlterarDosagemHectareReceitaContratoOperacional(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? NovaDosagem)
        : Command;

    public sealed record AlterarTotalProdutoReceitaContratoOperacional(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? NovoTotalProduto) : Command;

    public sealed record AlterarNumeroControladorReceitaContratoOperacional(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, short? NovoNumeroControlador) : Command;

    /// <summary>
    /// Needs only the three-part key, and no recipe values.
    /// </summary>
    public sealed record DescadastrarReceitaContratoOperacional(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao) : Command;
}
