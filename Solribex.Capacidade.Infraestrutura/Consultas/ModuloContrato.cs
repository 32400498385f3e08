/*
 * Reference counts for each level of contract, as one part of the partial ObterSomaReferencias
 * handler. The strategic and tactical handlers run hand-written joins that climb the plan
 * hierarchy. The operational handler hands a two-part identity and three "tabela.coluna.coluna"
 * names to Contar. Every count is cast to int, because PostgreSQL's count(*) gives bigint while
 * Consultar reads int. Each total is wrapped in the query's answer record.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasContratoEstrategico, SomaReferenciasContratoEstrategico>,
        QueryHandler<ObterSomaReferenciasContratoTatico, SomaReferenciasContratoTatico>,
        QueryHandler<ObterSomaReferenciasContratoOperacional, SomaReferenciasContratoOperacional>
    {
        /// <summary>The tactical contracts under it: those whose micro-plan is of its plan and whose activity is of its activity type.</summary>
        public async Task<SomaReferenciasContratoEstrategico> Handle(ObterSomaReferenciasContratoEstrategico request, CancellationToken cancellationToken) =>
            new(await banco.Consultar<int>(
                "select count(*)::int from contrato_tatico c join micro_planejamento m on m.identidade = c.microplanejamento"
                + " join atividade a on a.identidade = c.atividade where m.planejamento = @planejamento and a.tipoatividade = @tipoAtividade",
                new { planejamento = request.IdentidadePlanejamento, tipoAtividade = request.IdentidadeTipoAtividade }, cancellationToken).NoSync());

        /// <summary>The operational contracts under it: those whose service order is of its micro-plan and whose operation is of its activity.</summary>
        public async Task<SomaReferenciasContratoTatico> Handle(ObterSomaReferenciasContratoTatico request, CancellationToken cancellationToken) =>
            new(await banco.Consultar<int>(
                "select count(*)::int from contrato_operacional c join ordem_servico o on o.identidade = c.ordemservico"
                + " join operacao p on p.identidade = c.operacao where o.microplanejamento = @microPlanejamento and p.atividade = @atividade",
                new { microPlanejamento = request.IdentidadeMicroPlanejamento, atividade = request.IdentidadeAtividade }, cancellationToken).NoSync());

        public async Task<SomaReferenciasContratoOperacional> Handle(ObterSomaReferenciasContratoOperacional request, CancellationToken cancellationToken) =>
            new(await Contar([request.IdentidadeOrdemServico, request.IdentidadeOperacao], cancellationToken,
                "receita_contrato_operacional.ordemservico.operacao", "missao.ordemservico.operacao", "receita_missao.ordemservico.operacao").NoSync());
    }
}
