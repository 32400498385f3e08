/*
 * Event records for mission recipes: registration, changes of dose per hectare, product total and
 * controller number, removal, and a not-found outcome. Each is keyed by IdentidadeReceita and the
 * three mission identities.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao.Eventos
{
    public sealed record ReceitaMissaoCadastrada(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao,
        short? NumeroControlador, float? DosagemHectare, float? TotalProduto) : EventMessage;

    /// <summary>
    /// Carries the four keys and nothing else.
    /// </summary>
    public sealed record ReceitaMissaoNaoEncontrada(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao)
        : EventMessage;

    /// <summary>
    /// The dose field is NovaDosagem, matching the command AlterarDosagemHectareReceitaMissao.
    /// </summary>
    public sealed record DosagemHectareReceitaMissaoAlterado(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, float? NovaDosagem) : EventMessage;

    public sealed record TotalProdutoReceitaMissaoAlterado(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, float? NovoTotalProduto) : EventMessage;

    public sealed record NumeroControladorReceitaMissaoAlterado(
        int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, short? NovoNumeroControlador) : EventMessage;

    /// <summary>
    /// Repeats every field of ReceitaMissaoCadastrada in the same order, not just the four keys.
    /// </summary>
    public sealed record ReceitaMissaoDescadastrada(int IdentidadeReceita, int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao,
        short? NumeroControlador, float? DosagemHectare, float? TotalProduto) : EventMessage;
}
