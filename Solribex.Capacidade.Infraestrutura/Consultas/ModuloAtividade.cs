/*
 * Answers, for each activity-module aggregate, how many rows in other tables point at a given
 * identity. Each handler hands Contar a list of "table.column" names and wraps the summed count in
 * its reply record. For example, the Aplicativo query runs "select 0 + (select count(*) from
 * atividade where aplicativo = @parte0)::int" with parte0 set to the identity, so an identity
 * named by three atividade rows yields 3. A zero sum means no listed table holds the identity;
 * tables that aren't listed are never counted.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasAplicativo, SomaReferenciasAplicativo>,
        QueryHandler<ObterSomaReferenciasTipoAtividade, SomaReferenciasTipoAtividade>,
        QueryHandler<ObterSomaReferenciasAtividade, SomaReferenciasAtividade>,
        QueryHandler<ObterSomaReferenciasOperacao, SomaReferenciasOperacao>,
        QueryHandler<ObterSomaReferenciasTipoImplemento, SomaReferenciasTipoImplemento>,
        QueryHandler<ObterSomaReferenciasImplemento, SomaReferenciasImplemento>
    {
        /// <summary>
        /// One table is listed, so the sum is the single count of atividade rows whose aplicativo
        /// column equals the identity.
        /// </summary>
        public async Task<SomaReferenciasAplicativo> Handle(ObterSomaReferenciasAplicativo request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "atividade.aplicativo").NoSync());

        /// <summary>
        /// Adds the atividade and contrato_estrategico rows whose tipoatividade column holds the
        /// identity; 2 and 1 give 3.
        /// </summary>
        public async Task<SomaReferenciasTipoAtividade> Handle(ObterSomaReferenciasTipoAtividade request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "atividade.tipoatividade", "contrato_estrategico.tipoatividade").NoSync());

        /// <summary>
        /// Four tables, each filtered on its atividade column. A row is never deduplicated against
        /// another table, so the result is a plain sum of the four counts.
        /// </summary>
        public async Task<SomaReferenciasAtividade> Handle(ObterSomaReferenciasAtividade request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "operacao.atividade", "frota_atividade.atividade", "tipo_implemento_atividade.atividade", "contrato_tatico.atividade").NoSync());

        /// <summary>
        /// Seven subqueries, all on an operacao column, are joined by "+" into one statement, so
        /// the database is visited once however many tables are listed.
        /// </summary>
        public async Task<SomaReferenciasOperacao> Handle(ObterSomaReferenciasOperacao request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "receita_operacao.operacao", "implemento_operacao.operacao",
                "configuracao_operacao.operacao", "contrato_operacional.operacao", "receita_contrato_operacional.operacao",
                "missao.operacao", "receita_missao.operacao").NoSync());

        /// <summary>
        /// Counts implemento and tipo_implemento_atividade rows on their tipoimplemento column.
        /// </summary>
        public async Task<SomaReferenciasTipoImplemento> Handle(ObterSomaReferenciasTipoImplemento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "implemento.tipoimplemento", "tipo_implemento_atividade.tipoimplemento").NoSync());

        /// <summary>
        /// Counts only implemento_operacao rows on their implemento column.
        /// </summary>
        public async Task<SomaReferenciasImplemento> Handle(ObterSomaReferenciasImplemento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "implemento_operacao.implemento").NoSync());
    }
}
