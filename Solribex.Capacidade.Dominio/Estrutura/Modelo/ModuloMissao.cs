/*
 * Keys a mission by operational contract and field, and a mission recipe by recipe and mission, so
 * equality compares every nested integer down the chain.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao
{
    public sealed record IdentidadeMissao(IdentidadeContratoOperacional ContratoOperacional, IdentidadeTalhao Talhao);

    public sealed record IdentidadeReceitaMissao(IdentidadeReceita Receita, IdentidadeMissao Missao);
}
