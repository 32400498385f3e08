/*
 * Maps missions and their per-recipe settings to rows for the PostgreSQL base repository. Neither
 * has a single-number identity. A mission is keyed by service order, operation and plot, and a
 * mission recipe puts the recipe in front of those three. Each repository therefore overrides
 * Chave and passes the matching key count, 3 or 4, to the base.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoReceitaMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaMissao(
        int OrdemServico, int Operacao, int Talhao, string Nome, DateTime? DataInicio, DateTime? DataFim, bool EstaAberta, string MapaAplicacao);

    internal sealed record LinhaReceitaMissao(
        int Receita, int OrdemServico, int Operacao, int Talhao, int? NumeroControlador, double? Dosagem, double? TotalProduto);

    internal sealed class RepositorioMissaoPostgres(BancoDados banco)
        : RepositorioPostgres<Missao, IdentidadeMissao, LinhaMissao>(banco, "missao", 3), RepositorioMissao
    {
        /// <summary>
        /// Gives the key values in the same order as the first three columns of LinhaMissao:
        /// service order, operation, plot.
        /// </summary>
        protected override object[] Chave(IdentidadeMissao identidade) =>
            [identidade.ContratoOperacional.OrdemServico.Valor, identidade.ContratoOperacional.Operacao.Valor, identidade.Talhao.Valor];

        /// <summary>
        /// Dates are written through Contrato.Data but are passed to the aggregate unchanged in
        /// Agregado. The name may be null.
        /// </summary>
        protected override LinhaMissao Linha(Missao missao) => new(missao.Identidade.ContratoOperacional.OrdemServico.Valor,
            missao.Identidade.ContratoOperacional.Operacao.Valor, missao.Identidade.Talhao.Valor, missao.Nome?.Valor, Contrato.Data(missao.DataInicio),
            Contrato.Data(missao.DataFim), missao.EstaAberta, missao.MapaAplicacao);

        protected override Missao Agregado(LinhaMissao linha) => new(new(new(new(linha.OrdemServico), new(linha.Operacao)), new(linha.Talhao)),
            Contrato.Nome(linha.Nome), linha.DataInicio, linha.DataFim, linha.EstaAberta, linha.MapaAplicacao);
    }

    internal sealed class RepositorioReceitaMissaoPostgres(BancoDados banco)
        : RepositorioPostgres<ReceitaMissao, IdentidadeReceitaMissao, LinhaReceitaMissao>(banco, "receita_missao", 4), RepositorioReceitaMissao
    {
        /// <summary>
        /// Four values: the recipe first, then the mission's service order, operation and plot,
        /// matching the column order of LinhaReceitaMissao.
        /// </summary>
        protected override object[] Chave(IdentidadeReceitaMissao identidade) => [identidade.Receita.Valor,
            identidade.Missao.ContratoOperacional.OrdemServico.Valor, identidade.Missao.ContratoOperacional.Operacao.Valor, identidade.Missao.Talhao.Valor];

        protected override LinhaReceitaMissao Linha(ReceitaMissao receita) => new(receita.Identidade.Receita.Valor,
            receita.Identidade.Missao.ContratoOperacional.OrdemServico.Valor, receita.Identidade.Missao.ContratoOperacional.Operacao.Valor,
            receita.Identidade.Missao.Talhao.Valor, receita.NumeroControlador?.Valor, receita.Dosagem?.Valor, receita.TotalProduto?.Valor);

        protected override ReceitaMissao Agregado(LinhaReceitaMissao linha)
        {
            // Only the composite identity goes to the constructor. Controller number, dosage and
            // total product, each possibly null, are applied afterwards by
            // Contrato.RestaurarReceita.
            var receita = new ReceitaMissao(new(new(linha.Receita), new(new(new(linha.OrdemServico), new(linha.Operacao)), new(linha.Talhao))));
            Contrato.RestaurarReceita(receita, linha.NumeroControlador, linha.Dosagem, linha.TotalProduto);
            return receita;
        }
    }
}
