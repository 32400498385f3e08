/*
 * Events that answer the operational-contract recipe commands, keyed by recipe, service-order and
 * operation identities. The registration and removal events carry dosage, total and controller
 * number, while each single-field event carries just its new value. A not-found event reports a
 * key that matched nothing.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional.Eventos
{
    /// <summary>
    /// The fields run dosage, total, controller number, an order that differs from the registration
    /// command.
    /// </summary>
    public sealed record ReceitaContratoOperacionalCadastrada(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? DosagemHectare, float? TotalProduto, short? NumeroControlador)
        : EventMessage;

    public sealed record ReceitaContratoOperacionalNaoEncontrada(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao) : EventMessage;

    public sealed record DosagemHectareReceitaContratoOperacionalAlterado(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? NovaDosagem)
        : EventMessage;

    public sealed record TotalProdutoReceitaContratoOperacionalAlterado(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? NovoTotalProduto) : EventMessage;

    public sealed record NumeroControladorReceitaContratoOperacionalAlterado(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, short? NovoNumeroControlador) : EventMessage;

    /// <summary>
    /// Uses the same field order as the registration event, so the two can be read the same way.
    /// </summary>
    public sealed record ReceitaContratoOperacionalDescadastrada(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, float? DosagemHectare, float? TotalProduto, short? NumeroControlador)
        : EventMessage;
}
