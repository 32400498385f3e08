/*
 * Counts references to frotas, veiculos and dispositivos through Contar's summed per-table counts.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasFrota, SomaReferenciasFrota>,
        QueryHandler<ObterSomaReferenciasVeiculo, SomaReferenciasVeiculo>,
        QueryHandler<ObterSomaReferenciasDispositivo, SomaReferenciasDispositivo>
    {
        /// <summary>
        /// Sums the veiculo rows of the frota and the frota_atividade link rows; for example, 6 and
        /// 2 give 8.
        /// </summary>
        public async Task<SomaReferenciasFrota> Handle(ObterSomaReferenciasFrota request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "veiculo.frota", "frota_atividade.frota").NoSync());

        /// <summary>
        /// Counts motorista rows whose veiculo column holds the identity.
        /// </summary>
        public async Task<SomaReferenciasVeiculo> Handle(ObterSomaReferenciasVeiculo request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "motorista.veiculo").NoSync());

        /// <summary>
        /// No table is named, so the statement is "select 0" and every dispositivo answers 0
        /// whatever its identity.
        /// </summary>
        public async Task<SomaReferenciasDispositivo> Handle(ObterSomaReferenciasDispositivo request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken).NoSync());
    }
}
