/*
 * Builds contract identities from other identities: strategic from planning and activity type,
 * tactical from micro-planning and activity, operational from service order and operation, and a
 * recipe link from recipe and operational contract.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato
{
    public sealed record IdentidadeContratoEstrategico(IdentidadePlanejamento Planejamento, IdentidadeTipoAtividade TipoAtividade);

    public sealed record IdentidadeContratoTatico(IdentidadeMicroPlanejamento MicroPlanejamento, IdentidadeAtividade Atividade);

    public sealed record IdentidadeContratoOperacional(IdentidadeOrdemServico OrdemServico, IdentidadeOperacao Operacao);

    public sealed record IdentidadeReceitaContratoOperacional(IdentidadeReceita Receita, IdentidadeContratoOperacional ContratoOperacional);
}
