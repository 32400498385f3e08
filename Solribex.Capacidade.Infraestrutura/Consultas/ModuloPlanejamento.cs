/*
 * Counts the rows that refer to a planejamento, micro-planejamento, ordem de serviço or motorista,
 * summing one count per listed "table.column". A motorista is identified by a person and a vehicle
 * together, so its handler passes both parts to Contar's composite overload.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasPlanejamento, SomaReferenciasPlanejamento>,
        QueryHandler<ObterSomaReferenciasMicroPlanejamento, SomaReferenciasMicroPlanejamento>,
        QueryHandler<ObterSomaReferenciasOrdemServico, SomaReferenciasOrdemServico>,
        QueryHandler<ObterSomaReferenciasMotorista, SomaReferenciasMotorista>
    {
        /// <summary>
        /// Sums the micro_planejamento, frente_trabalho_planejamento and contrato_estrategico rows
        /// on their planejamento column.
        /// </summary>
        public async Task<SomaReferenciasPlanejamento> Handle(ObterSomaReferenciasPlanejamento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "micro_planejamento.planejamento", "frente_trabalho_planejamento.planejamento",
                "contrato_estrategico.planejamento").NoSync());

        /// <summary>
        /// The same pattern one level down, on microplanejamento columns; for example, 4
        /// ordem_servico rows and 1 link row give 5.
        /// </summary>
        public async Task<SomaReferenciasMicroPlanejamento> Handle(ObterSomaReferenciasMicroPlanejamento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "ordem_servico.microplanejamento", "frente_trabalho_micro_planejamento.microplanejamento", "contrato_tatico.microplanejamento").NoSync());

        /// <summary>
        /// Five tables on their ordemservico column, all summed in one statement.
        /// </summary>
        public async Task<SomaReferenciasOrdemServico> Handle(ObterSomaReferenciasOrdemServico request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "frente_trabalho_ordem_servico.ordemservico", "contrato_operacional.ordemservico",
                "receita_contrato_operacional.ordemservico", "missao.ordemservico", "receita_missao.ordemservico").NoSync());

        /// <summary>
        /// Binds IdentidadePessoa as parte0 and IdentidadeVeiculo as parte1, in that order, so a
        /// reference named "t.a.b" would compare a with parte0 and b with parte1. With no reference
        /// listed, the statement is "select 0" and the reply is 0.
        /// </summary>
        public async Task<SomaReferenciasMotorista> Handle(ObterSomaReferenciasMotorista request, CancellationToken cancellationToken) =>
            new(await Contar([request.IdentidadePessoa, request.IdentidadeVeiculo], cancellationToken).NoSync());
    }
}
