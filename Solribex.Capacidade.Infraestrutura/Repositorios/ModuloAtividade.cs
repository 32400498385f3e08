/*
 * Maps the activity-module aggregates to flat row records and back for PostgreSQL. Each repository
 * derives from RepositorioPostgres, passing it BancoDados and the same table name the reference
 * counts query. Each overrides Linha, which flattens an aggregate into its Linha* record of plain
 * ints, strings and doubles, and Agregado, which rebuilds the aggregate from such a record. Link
 * aggregates with two-part identities also pass 2 to the base and override Chave to return both
 * key values. Nullable columns become null domain values, and columns with units are rewrapped as
 * Metre, Second or KilometrePerHour when loaded.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoFrotaAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    /// <summary>
    /// Row of an aplicativo: its int identity and its name, with the value wrappers stripped.
    /// </summary>
    internal sealed record LinhaAplicativo(int Identidade, string Nome);

    /// <summary>
    /// The same shape as LinhaAplicativo, for a tipo_atividade row.
    /// </summary>
    internal sealed record LinhaTipoAtividade(int Identidade, string Nome);

    /// <summary>
    /// TipoAtividade and Aplicativo hold the int identities of the rows this activity refers to, as
    /// plain ints rather than identity objects.
    /// </summary>
    internal sealed record LinhaAtividade(int Identidade, int TipoAtividade, string Nome, int Aplicativo);

    /// <summary>
    /// DescricaoRisco and InstrucoesPrevencao both receive null from Linha when the operation has
    /// no Recomendacao.
    /// </summary>
    internal sealed record LinhaOperacao(int Identidade, int Atividade, string Nome, string DescricaoRisco, string InstrucoesPrevencao);

    /// <summary>
    /// The two identities are the whole row, and together they form the key that Chave gives.
    /// </summary>
    internal sealed record LinhaReceitaOperacao(int Receita, int Operacao);

    /// <summary>
    /// As for LinhaReceitaOperacao, the two identities are the whole row and its key.
    /// </summary>
    internal sealed record LinhaFrotaAtividade(int Frota, int Atividade);

    /// <summary>
    /// ChecklistImplemento is null when the type has no checklist.
    /// </summary>
    internal sealed record LinhaTipoImplemento(int Identidade, string Nome, int? ChecklistImplemento);

    /// <summary>An implement; its width in metres, its manoeuvre time in seconds.</summary>
    internal sealed record LinhaImplemento(int Identidade, int TipoImplemento, string Nome, int Empresa, double? Largura, double? TempoManobra);

    /// <summary>An implement's characteristics in an operation; its speeds in kilometres per hour.</summary>
    internal sealed record LinhaImplementoOperacao(int Implemento, int Operacao, double? RpmMinimoTranslado, double? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, double? RpmMinimoTrabalho, double? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho, string RecomendacaoImplemento);

    /// <summary>A type of implement's characteristics in an activity; its speeds in kilometres per hour.</summary>
    internal sealed record LinhaTipoImplementoAtividade(int TipoImplemento, int Atividade, double? RpmMinimoTranslado, double? RpmMaximoTranslado,
        double? VelocidadeMinimaTranslado, double? VelocidadeMaximaTranslado, double? RpmMinimoTrabalho, double? RpmMaximoTrabalho,
        double? VelocidadeMinimaTrabalho, double? VelocidadeMaximaTrabalho, string RecomendacaoTipoImplemento);

    /// <summary>
    /// An Aplicativo has no optional parts, so both mappings are one-to-one.
    /// </summary>
    internal sealed class RepositorioAplicativoPostgres(BancoDados banco)
        : RepositorioPostgres<Aplicativo, IdentidadeAplicativo, LinhaAplicativo>(banco, "aplicativo"), RepositorioAplicativo
    {
        /// <summary>
        /// Unwraps the identity and name value objects to their Valor.
        /// </summary>
        protected override LinhaAplicativo Linha(Aplicativo aplicativo) => new(aplicativo.Identidade.Valor, aplicativo.Nome.Valor);

        /// <summary>
        /// Rewraps each column; the target-typed new picks the identity and name types from the
        /// constructor's parameters.
        /// </summary>
        protected override Aplicativo Agregado(LinhaAplicativo linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    /// <summary>
    /// The same mapping as for Aplicativo, on tipo_atividade.
    /// </summary>
    internal sealed class RepositorioTipoAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<TipoAtividade, IdentidadeTipoAtividade, LinhaTipoAtividade>(banco, "tipo_atividade"), RepositorioTipoAtividade
    {
        protected override LinhaTipoAtividade Linha(TipoAtividade tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoAtividade Agregado(LinhaTipoAtividade linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<Atividade, IdentidadeAtividade, LinhaAtividade>(banco, "atividade"), RepositorioAtividade
    {
        /// <summary>
        /// The arguments must follow the positional record's order: identity, type, name,
        /// aplicativo.
        /// </summary>
        protected override LinhaAtividade Linha(Atividade atividade) =>
            new(atividade.Identidade.Valor, atividade.TipoAtividade.Valor, atividade.Nome.Valor, atividade.Aplicativo.Valor);

        protected override Atividade Agregado(LinhaAtividade linha) => new(new(linha.Identidade), new(linha.TipoAtividade), new(linha.Nome), new(linha.Aplicativo));
    }

    internal sealed class RepositorioOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<Operacao, IdentidadeOperacao, LinhaOperacao>(banco, "operacao"), RepositorioOperacao
    {
        /// <summary>
        /// Recomendacao may be null, and then the null-conditional passes null for both text
        /// columns.
        /// </summary>
        protected override LinhaOperacao Linha(Operacao operacao) => new(operacao.Identidade.Valor, operacao.Atividade.Valor, operacao.Nome.Valor,
            operacao.Recomendacao?.DescricaoRisco, operacao.Recomendacao?.InstrucoesPrevencao);

        /// <summary>
        /// Builds the operation from identity, activity and name only, then attaches a
        /// recommendation only when Construir returns one from the two stored texts.
        /// </summary>
        protected override Operacao Agregado(LinhaOperacao linha)
        {
            var operacao = new Operacao(new(linha.Identidade), new(linha.Atividade), new(linha.Nome));
            var recomendacao = PrevencaoDeRisco.Construir(linha.DescricaoRisco, linha.InstrucoesPrevencao);
            // A null from Construir leaves the operation as built, so a row with no risk text
            // reloads with no recommendation.
            if (recomendacao != null) operacao.DefinirRecomendacao(recomendacao);
            return operacao;
        }
    }

    /// <summary>
    /// Link between a receita and an operação; it passes 2 to the base, matching the two values
    /// Chave returns.
    /// </summary>
    internal sealed class RepositorioReceitaOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<ReceitaOperacao, IdentidadeReceitaOperacao, LinhaReceitaOperacao>(banco, "receita_operacao", 2), RepositorioReceitaOperacao
    {
        /// <summary>
        /// The identity holds both parts, and Receita goes first, matching LinhaReceitaOperacao's
        /// field order.
        /// </summary>
        protected override LinhaReceitaOperacao Linha(ReceitaOperacao receitaOperacao) =>
            new(receitaOperacao.Identidade.Receita.Valor, receitaOperacao.Identidade.Operacao.Valor);

        /// <summary>
        /// The innermost news build the two identities, the middle one builds the composite
        /// IdentidadeReceitaOperacao, and the outer one builds the aggregate.
        /// </summary>
        protected override ReceitaOperacao Agregado(LinhaReceitaOperacao linha) => new(new(new(linha.Receita), new(linha.Operacao)));

        /// <summary>
        /// Keep this order the same as Linha's: receita, then operacao.
        /// </summary>
        protected override object[] Chave(IdentidadeReceitaOperacao identidade) => [identidade.Receita.Valor, identidade.Operacao.Valor];
    }

    /// <summary>
    /// The same composite-key pattern as the receita-operação link, on frota_atividade.
    /// </summary>
    internal sealed class RepositorioFrotaAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<FrotaAtividade, IdentidadeFrotaAtividade, LinhaFrotaAtividade>(banco, "frota_atividade", 2), RepositorioFrotaAtividade
    {
        protected override LinhaFrotaAtividade Linha(FrotaAtividade frotaAtividade) =>
            new(frotaAtividade.Identidade.Frota.Valor, frotaAtividade.Identidade.Atividade.Valor);

        protected override FrotaAtividade Agregado(LinhaFrotaAtividade linha) => new(new(new(linha.Frota), new(linha.Atividade)));

        /// <summary>
        /// Frota first, then Atividade, as in LinhaFrotaAtividade.
        /// </summary>
        protected override object[] Chave(IdentidadeFrotaAtividade identidade) => [identidade.Frota.Valor, identidade.Atividade.Valor];
    }

    internal sealed class RepositorioTipoImplementoPostgres(BancoDados banco)
        : RepositorioPostgres<TipoImplemento, IdentidadeTipoImplemento, LinhaTipoImplemento>(banco, "tipo_implemento"), RepositorioTipoImplemento
    {
        /// <summary>
        /// A type without a checklist stores null through ?.Valor.
        /// </summary>
        protected override LinhaTipoImplemento Linha(TipoImplemento tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor, tipo.ChecklistImplemento?.Valor);

        /// <summary>
        /// HasValue decides the value: a stored 7 becomes IdentidadeChecklistImplemento(7), and a
        /// null column stays null.
        /// </summary>
        protected override TipoImplemento Agregado(LinhaTipoImplemento linha) => new(new(linha.Identidade), new(linha.Nome),
            linha.ChecklistImplemento.HasValue ? new IdentidadeChecklistImplemento(linha.ChecklistImplemento.Value) : null);
    }

    internal sealed class RepositorioImplementoPostgres(BancoDados banco)
        : RepositorioPostgres<Implemento, IdentidadeImplemento, LinhaImplemento>(banco, "implemento"), RepositorioImplemento
    {
        /// <summary>
        /// Largura and TempoManobra keep only their numeric Value, in metres and seconds, or null
        /// when unset.
        /// </summary>
        protected override LinhaImplemento Linha(Implemento implemento) => new(implemento.Identidade.Valor, implemento.TipoImplemento.Valor,
            implemento.Nome.Valor, implemento.Empresa.Valor, implemento.Largura?.Value, implemento.TempoManobra?.Value);

        /// <summary>
        /// The constructor takes the four required parts; the optional width and manoeuvre time are
        /// set afterwards through their Alterar methods.
        /// </summary>
        protected override Implemento Agregado(LinhaImplemento linha)
        {
            var implemento = new Implemento(new(linha.Identidade), new(linha.TipoImplemento), new(linha.Nome), new(linha.Empresa));
            // A column of 6.5 becomes Metre(6.5); a null column passes null, so AlterarLargura
            // runs in both cases.
            implemento.AlterarLargura(linha.Largura.HasValue ? new Metre(linha.Largura.Value) : null);
            // The same for the manoeuvre time, rewrapped as Second.
            implemento.AlterarTempoManobra(linha.TempoManobra.HasValue ? new Second(linha.TempoManobra.Value) : null);
            return implemento;
        }
    }

    /// <summary>A speed from its column.</summary>
    internal static class Unidades
    {
        /// <summary>
        /// Null stays null, and 12.5 becomes KilometrePerHour(12.5); both implement link
        /// repositories use this for their four speed columns.
        /// </summary>
        public static KilometrePerHour? Velocidade(double? valor) => valor.HasValue ? new KilometrePerHour(valor.Value) : null;
    }

    internal sealed class RepositorioImplementoOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<ImplementoOperacao, IdentidadeImplementoOperacao, LinhaImplementoOperacao>(banco, "implemento_operacao", 2),
            RepositorioImplementoOperacao
    {
        /// <summary>
        /// Speeds are unwrapped to their kilometre-per-hour Value, while the rpm fields and
        /// RecomendacaoImplemento go across unchanged.
        /// </summary>
        protected override LinhaImplementoOperacao Linha(ImplementoOperacao implementoOperacao) => new(implementoOperacao.Identidade.Implemento.Valor,
            implementoOperacao.Identidade.Operacao.Valor, implementoOperacao.RpmMinimoTranslado, implementoOperacao.RpmMaximoTranslado,
            implementoOperacao.VelocidadeMinimaTranslado?.Value, implementoOperacao.VelocidadeMaximaTranslado?.Value, implementoOperacao.RpmMinimoTrabalho,
            implementoOperacao.RpmMaximoTrabalho, implementoOperacao.VelocidadeMinimaTrabalho?.Value, implementoOperacao.VelocidadeMaximaTrabalho?.Value,
            implementoOperacao.RecomendacaoImplemento);

        /// <summary>
        /// The rpm columns are narrowed with (float?) casts, so a stored value finer than float
        /// precision is rounded, while a value such as 2100.0 round-trips exactly.
        /// Unidades.Velocidade rewraps the speed columns, and null columns stay null throughout.
        /// </summary>
        protected override ImplementoOperacao Agregado(LinhaImplementoOperacao linha) => new(new(new(linha.Implemento), new(linha.Operacao)),
            (float?)linha.RpmMinimoTranslado, (float?)linha.RpmMaximoTranslado, Unidades.Velocidade(linha.VelocidadeMinimaTranslado),
            Unidades.Velocidade(linha.VelocidadeMaximaTranslado), (float?)linha.RpmMinimoTrabalho, (float?)linha.RpmMaximoTrabalho,
            Unidades.Velocidade(linha.VelocidadeMinimaTrabalho), Unidades.Velocidade(linha.VelocidadeMaximaTrabalho), linha.RecomendacaoImplemento);

        /// <summary>
        /// Implemento first, then Operacao, as in the row record.
        /// </summary>
        protected override object[] Chave(IdentidadeImplementoOperacao identidade) => [identidade.Implemento.Valor, identidade.Operacao.Valor];
    }

    internal sealed class RepositorioTipoImplementoAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<TipoImplementoAtividade, IdentidadeTipoImplementoAtividade, LinhaTipoImplementoAtividade>(banco, "tipo_implemento_atividade", 2),
            RepositorioTipoImplementoAtividade
    {
        /// <summary>
        /// The same flattening as for ImplementoOperacao, with the type of implement in place of
        /// the implement and an activity in place of the operation.
        /// </summary>
        protected override LinhaTipoImplementoAtividade Linha(TipoImplementoAtividade tipoAtividade) => new(tipoAtividade.Identidade.TipoImplemento.Valor,
            tipoAtividade.Identidade.Atividade.Valor, tipoAtividade.RpmMinimoTranslado, tipoAtividade.RpmMaximoTranslado,
            tipoAtividade.VelocidadeMinimaTranslado?.Value, tipoAtividade.VelocidadeMaximaTranslado?.Value, tipoAtividade.RpmMinimoTrabalho,
            tipoAtividade.RpmMaximoTrabalho, tipoAtividade.VelocidadeMinimaTrabalho?.Value, tipoAtividade.VelocidadeMaximaTrabalho?.Value,
            tipoAtividade.RecomendacaoTipoImplemento);

        /// <summary>
        /// Narrows the rpm values to float? and rewraps the speeds just as the implement-operation
        /// mapping does.
        /// </summary>
        protected override TipoImplementoAtividade Agregado(LinhaTipoImplementoAtividade linha) => new(new(new(linha.TipoImplemento), new(linha.Atividade)),
            (float?)linha.RpmMinimoTranslado, (float?)linha.RpmMaximoTranslado, Unidades.Velocidade(linha.VelocidadeMinimaTranslado),
            Unidades.Velocidade(linha.VelocidadeMaximaTranslado), (float?)linha.RpmMinimoTrabalho, (float?)linha.RpmMaximoTrabalho,
            Unidades.Velocidade(linha.VelocidadeMinimaTrabalho), Unidades.Velocidade(linha.VelocidadeMaximaTrabalho), linha.RecomendacaoTipoImplemento);

        /// <summary>
        /// TipoImplemento first, then Atividade, as in LinhaTipoImplementoAtividade.
        /// </summary>
        protected override object[] Chave(IdentidadeTipoImplementoAtividade identidade) => [identidade.TipoImplemento.Valor, identidade.Atividade.Valor];
    }
}
