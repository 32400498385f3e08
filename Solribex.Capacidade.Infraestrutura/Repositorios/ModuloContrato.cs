/*
 * Persists three levels of contract, plus the recipe of an operational contract, each under a
 * composite key. Strategic contracts are keyed by planning and activity type, tactical ones by
 * micro-planning and activity, and operational ones by service order and operation. A recipe is
 * keyed by recipe plus the operational contract's two key parts, hence the 2 or 3 given to the
 * base with a matching Chave. The static Contrato helpers are shared across all of them. Nome
 * turns a null column into a null name, and Data converts dates to UTC before writing.
 * RestaurarReceita fills a recipe's optional values after it is built from its identity alone.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoReceitaContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    /// <summary>
    /// Name and dates may be null: the contract's name is written through ?.Valor and the date
    /// fields are nullable.
    /// </summary>
    internal sealed record LinhaContratoEstrategico(int Planejamento, int TipoAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, bool EstaAberto);

    internal sealed record LinhaContratoTatico(int MicroPlanejamento, int Atividade, string Nome, DateTime? DataInicio, DateTime? DataFim, bool EstaAberto);

    /// <summary>
    /// MapaAplicacao is stored as text. Linha casts the aggregate's value to string, and Agregado
    /// hands the text straight to the constructor.
    /// </summary>
    internal sealed record LinhaContratoOperacional(
        int OrdemServico, int Operacao, string Nome, DateTime? DataInicio, DateTime? DataFim, bool EstaAberto, string MapaAplicacao);

    /// <summary>
    /// The first three fields form the key. The last three are nullable and hold null when the
    /// recipe has no value set.
    /// </summary>
    internal sealed record LinhaReceitaContratoOperacional(int Receita, int OrdemServico, int Operacao, int? NumeroControlador, double? Dosagem, double? TotalProduto);

    /// <summary>A contract's or a mission's name and dates as stored: the dates as UTC, a date without a zone taken as the server's local time.</summary>
    internal static class Contrato
    {
        /// <summary>
        /// Null in gives null out, so a contract written without a name reads back without one.
        /// </summary>
        public static NomeEntidade Nome(string nome) => nome == null ? null : new NomeEntidade(nome);

        /// <summary>
        /// Null stays null and a UTC value is unchanged. A local or unspecified value is shifted by
        /// the server's offset, so 10:00 unspecified on a server at UTC-3 becomes 13:00 UTC.
        /// </summary>
        public static DateTime? Data(DateTime? data) => data?.ToUniversalTime();

        /// <summary>Gives a recipe its stored controller number, dosage and product total.</summary>
        public static void RestaurarReceita<TIdentidade>(AgregadoReceitaContrato<TIdentidade> receita, int? numeroControlador, double? dosagem, double? totalProduto)
        {
            // Each setter receives either a new value object or null, so a null column passes
            // null. A dosage of 2.5 becomes Dosagem(2.5f), and the short cast keeps only the low
            // 16 bits in an unchecked context.
            receita.AlterarNumeroControlador(numeroControlador.HasValue ? new NumeroControladorConfiguracao((short)numeroControlador.Value) : null);
            receita.AlterarDosagem(dosagem.HasValue ? new Dosagem((float)dosagem.Value) : null);
            receita.AlterarTotalProduto(totalProduto.HasValue ? new QuantidadeProduto((float)totalProduto.Value) : null);
        }
    }

    internal sealed class RepositorioContratoEstrategicoPostgres(BancoDados banco)
        : RepositorioPostgres<ContratoEstrategico, IdentidadeContratoEstrategico, LinhaContratoEstrategico>(banco, "contrato_estrategico", 2),
            RepositorioContratoEstrategico
    {
        /// <summary>
        /// Planning value first, then activity type: the same order as the row's first two fields.
        /// </summary>
        protected override object[] Chave(IdentidadeContratoEstrategico identidade) => [identidade.Planejamento.Valor, identidade.TipoAtividade.Valor];

        /// <summary>
        /// Dates pass through Contrato.Data on the way out, while Agregado passes the dates read
        /// from the row to the constructor without any conversion.
        /// </summary>
        protected override LinhaContratoEstrategico Linha(ContratoEstrategico contrato) => new(contrato.Identidade.Planejamento.Valor,
            contrato.Identidade.TipoAtividade.Valor, contrato.Nome?.Valor, Contrato.Data(contrato.DataInicio), Contrato.Data(contrato.DataFim), contrato.EstaAberto);

        protected override ContratoEstrategico Agregado(LinhaContratoEstrategico linha) =>
            new(new(new(linha.Planejamento), new(linha.TipoAtividade)), Contrato.Nome(linha.Nome), linha.DataInicio, linha.DataFim, linha.EstaAberto);
    }

    internal sealed class RepositorioContratoTaticoPostgres(BancoDados banco)
        : RepositorioPostgres<ContratoTatico, IdentidadeContratoTatico, LinhaContratoTatico>(banco, "contrato_tatico", 2), RepositorioContratoTatico
    {
        protected override object[] Chave(IdentidadeContratoTatico identidade) => [identidade.MicroPlanejamento.Valor, identidade.Atividade.Valor];

        protected override LinhaContratoTatico Linha(ContratoTatico contrato) => new(contrato.Identidade.MicroPlanejamento.Valor,
            contrato.Identidade.Atividade.Valor, contrato.Nome?.Valor, Contrato.Data(contrato.DataInicio), Contrato.Data(contrato.DataFim), contrato.EstaAberto);

        protected override ContratoTatico Agregado(LinhaContratoTatico linha) =>
            new(new(new(linha.MicroPlanejamento), new(linha.Atividade)), Contrato.Nome(linha.Nome), linha.DataInicio, linha.DataFim, linha.EstaAberto);
    }

    internal sealed class RepositorioContratoOperacionalPostgres(BancoDados banco)
        : RepositorioPostgres<ContratoOperacional, IdentidadeContratoOperacional, LinhaContratoOperacional>(banco, "contrato_operacional", 2),
            RepositorioContratoOperacional
    {
        protected override object[] Chave(IdentidadeContratoOperacional identidade) => [identidade.OrdemServico.Valor, identidade.Operacao.Valor];

        protected override LinhaContratoOperacional Linha(ContratoOperacional contrato) => new(contrato.Identidade.OrdemServico.Valor,
            contrato.Identidade.Operacao.Valor, contrato.Nome?.Valor, Contrato.Data(contrato.DataInicio), Contrato.Data(contrato.DataFim), contrato.EstaAberto,
            (string)contrato.MapaAplicacao);

        protected override ContratoOperacional Agregado(LinhaContratoOperacional linha) => new(new(new(linha.OrdemServico), new(linha.Operacao)),
            Contrato.Nome(linha.Nome), linha.DataInicio, linha.DataFim, linha.EstaAberto, linha.MapaAplicacao);
    }

    internal sealed class RepositorioReceitaContratoOperacionalPostgres(BancoDados banco)
        : RepositorioPostgres<ReceitaContratoOperacional, IdentidadeReceitaContratoOperacional, LinhaReceitaContratoOperacional>(
            banco, "receita_contrato_operacional", 3), RepositorioReceitaContratoOperacional
    {
        /// <summary>
        /// Flattens the nested identity into three values in the row's order: recipe, then the
        /// contract's service order and operation. For example, recipe 8 of contract (21, 4) gives
        /// [8, 21, 4].
        /// </summary>
        protected override object[] Chave(IdentidadeReceitaContratoOperacional identidade) =>
            [identidade.Receita.Valor, identidade.ContratoOperacional.OrdemServico.Valor, identidade.ContratoOperacional.Operacao.Valor];

        protected override LinhaReceitaContratoOperacional Linha(ReceitaContratoOperacional receita) => new(receita.Identidade.Receita.Valor,
            receita.Identidade.ContratoOperacional.OrdemServico.Valor, receita.Identidade.ContratoOperacional.Operacao.Valor,
            receita.NumeroControlador?.Valor, receita.Dosagem?.Valor, receita.TotalProduto?.Valor);

        protected override ReceitaContratoOperacional Agregado(LinhaReceitaContratoOperacional linha)
        {
            // The recipe is constructed from its nested identity first, then the shared helper
            // applies the three optional columns to it before it is returned.
            var receita = new ReceitaContratoOperacional(new(new(linha.Receita), new(new(linha.OrdemServico), new(linha.Operacao))));
            Contrato.RestaurarReceita(receita, linha.NumeroControlador, linha.Dosagem, linha.TotalProduto);
            return receita;
        }
    }
}
