/*
 * Commands for recipes attached to a mission, each addressed by four integers: IdentidadeReceita
 * plus the mission's IdentidadeOrdemServico, IdentidadeOperacao and IdentidadeTalhao. The numeric
 * fields are nullable: controller number as short?, and dose per hectare and product total as
 * float?.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao
{
    public sealed record CadastrarReceitaMissao(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao,
        short? NumeroControlador, float? DosagemHectare, float? TotalProduto) : Command;

    /// <summary>
    /// Field order differs from the registration command: dosage, then total, then
    /// NovoNumeroControlador last, so build it with named arguments or in this exact order.
    /// </summary>
    public sealed record AlterarReceitaMissao(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao,
        float? NovaDosagemHectare, float? NovoTotalProduto, short? NovoNumeroControlador) : Command;

    public sealed record AlterarDosagemHectareReceitaMissao(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, float? NovaDosagem) : Command;

    public sealed record AlterarTotalProdutoReceitaMissao(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, float? NovoTotalProduto) : Command;

    public sealed record AlterarNumeroControladorReceitaMissao(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, short? NovoNumeroControlador) : Command;

    public sealed record DescadastrarReceitaMissao(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao) : Command;
}
