/*
 * Defines activity identities: single integers for apps, activity types, activities, operations,
 * implement types and implements, plus pairs linking them to recipes, fleets and operations.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade
{
    public sealed record IdentidadeAplicativo(int Valor);

    public sealed record IdentidadeTipoAtividade(int Valor);

    public sealed record IdentidadeAtividade(int Valor);

    public sealed record IdentidadeOperacao(int Valor);

    /// <summary>
    /// Pair keys compare by both parts. Example: Receita 3 with Operacao 7 equals another built
    /// from 3 and 7, but not one from 3 and 8.
    /// </summary>
    public sealed record IdentidadeReceitaOperacao(IdentidadeReceita Receita, IdentidadeOperacao Operacao);

    public sealed record IdentidadeFrotaAtividade(IdentidadeFrota Frota, IdentidadeAtividade Atividade);

    public sealed record IdentidadeTipoImplemento(int Valor);

    public sealed record IdentidadeImplemento(int Valor);

    public sealed record IdentidadeImplementoOperacao(IdentidadeImplemento Implemento, IdentidadeOperacao Operacao);

    public sealed record IdentidadeTipoImplementoAtividade(IdentidadeTipoImplemento TipoImplemento, IdentidadeAtividade Atividade);
}
