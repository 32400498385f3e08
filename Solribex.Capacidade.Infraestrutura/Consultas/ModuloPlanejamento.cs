using Dapper;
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
        public async Task<SomaReferenciasPlanejamento> Handle(ObterSomaReferenciasPlanejamento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "micro_planejamento.planejamento", "frente_trabalho_planejamento.planejamento").NoSync());

        public async Task<SomaReferenciasMicroPlanejamento> Handle(ObterSomaReferenciasMicroPlanejamento request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken,
                "ordem_servico.microplanejamento", "frente_trabalho_micro_planejamento.microplanejamento").NoSync());

        public async Task<SomaReferenciasOrdemServico> Handle(ObterSomaReferenciasOrdemServico request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "frente_trabalho_ordem_servico.ordemservico").NoSync());

        public async Task<SomaReferenciasMotorista> Handle(ObterSomaReferenciasMotorista request, CancellationToken cancellationToken) =>
            new(await Contar([request.IdentidadePessoa, request.IdentidadeVeiculo], cancellationToken).NoSync());

        /// <summary>The rows, in every "tabela.coluna1.coluna2..." named, whose columns hold the parts of a composite identity, in order.</summary>
        private Task<int> Contar(int[] partes, CancellationToken cancellationToken, params string[] referencias)
        {
            var parametros = new DynamicParameters();
            for (var i = 0; i < partes.Length; i++) parametros.Add("parte" + i, partes[i]);
            var contagens = referencias.Select(referencia => referencia.Split('.')).Select(nomes =>
                $" + (select count(*) from {nomes[0]} where {string.Join(" and ", nomes.Skip(1).Select((coluna, i) => $"{coluna} = @parte{i}"))})::int");
            return banco.Consultar<int>("select 0" + string.Concat(contagens), parametros, cancellationToken);
        }
    }
}
