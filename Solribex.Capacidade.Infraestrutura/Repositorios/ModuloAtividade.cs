using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoFrotaAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaAplicativo(int Identidade, string Nome);

    internal sealed record LinhaTipoAtividade(int Identidade, string Nome);

    internal sealed record LinhaAtividade(int Identidade, int TipoAtividade, string Nome, int Aplicativo);

    internal sealed record LinhaOperacao(int Identidade, int Atividade, string Nome, string DescricaoRisco, string InstrucoesPrevencao);

    internal sealed record LinhaReceitaOperacao(int Receita, int Operacao);

    internal sealed record LinhaFrotaAtividade(int Frota, int Atividade);

    internal sealed class RepositorioAplicativoPostgres(BancoDados banco)
        : RepositorioPostgres<Aplicativo, IdentidadeAplicativo, LinhaAplicativo>(banco, "aplicativo"), RepositorioAplicativo
    {
        protected override LinhaAplicativo Linha(Aplicativo aplicativo) => new(aplicativo.Identidade.Valor, aplicativo.Nome.Valor);

        protected override Aplicativo Agregado(LinhaAplicativo linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioTipoAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<TipoAtividade, IdentidadeTipoAtividade, LinhaTipoAtividade>(banco, "tipo_atividade"), RepositorioTipoAtividade
    {
        protected override LinhaTipoAtividade Linha(TipoAtividade tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoAtividade Agregado(LinhaTipoAtividade linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<Atividade, IdentidadeAtividade, LinhaAtividade>(banco, "atividade"), RepositorioAtividade
    {
        protected override LinhaAtividade Linha(Atividade atividade) =>
            new(atividade.Identidade.Valor, atividade.TipoAtividade.Valor, atividade.Nome.Valor, atividade.Aplicativo.Valor);

        protected override Atividade Agregado(LinhaAtividade linha) => new(new(linha.Identidade), new(linha.TipoAtividade), new(linha.Nome), new(linha.Aplicativo));
    }

    internal sealed class RepositorioOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<Operacao, IdentidadeOperacao, LinhaOperacao>(banco, "operacao"), RepositorioOperacao
    {
        protected override LinhaOperacao Linha(Operacao operacao) => new(operacao.Identidade.Valor, operacao.Atividade.Valor, operacao.Nome.Valor,
            operacao.Recomendacao?.DescricaoRisco, operacao.Recomendacao?.InstrucoesPrevencao);

        protected override Operacao Agregado(LinhaOperacao linha)
        {
            var operacao = new Operacao(new(linha.Identidade), new(linha.Atividade), new(linha.Nome));
            var recomendacao = PrevencaoDeRisco.Construir(linha.DescricaoRisco, linha.InstrucoesPrevencao);
            if (recomendacao != null) operacao.DefinirRecomendacao(recomendacao);
            return operacao;
        }
    }

    internal sealed class RepositorioReceitaOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<ReceitaOperacao, IdentidadeReceitaOperacao, LinhaReceitaOperacao>(banco, "receita_operacao", 2), RepositorioReceitaOperacao
    {
        protected override LinhaReceitaOperacao Linha(ReceitaOperacao receitaOperacao) =>
            new(receitaOperacao.Identidade.Receita.Valor, receitaOperacao.Identidade.Operacao.Valor);

        protected override ReceitaOperacao Agregado(LinhaReceitaOperacao linha) => new(new(new(linha.Receita), new(linha.Operacao)));

        protected override object[] Chave(IdentidadeReceitaOperacao identidade) => [identidade.Receita.Valor, identidade.Operacao.Valor];
    }

    internal sealed class RepositorioFrotaAtividadePostgres(BancoDados banco)
        : RepositorioPostgres<FrotaAtividade, IdentidadeFrotaAtividade, LinhaFrotaAtividade>(banco, "frota_atividade", 2), RepositorioFrotaAtividade
    {
        protected override LinhaFrotaAtividade Linha(FrotaAtividade frotaAtividade) =>
            new(frotaAtividade.Identidade.Frota.Valor, frotaAtividade.Identidade.Atividade.Valor);

        protected override FrotaAtividade Agregado(LinhaFrotaAtividade linha) => new(new(new(linha.Frota), new(linha.Atividade)));

        protected override object[] Chave(IdentidadeFrotaAtividade identidade) => [identidade.Frota.Valor, identidade.Atividade.Valor];
    }
}
