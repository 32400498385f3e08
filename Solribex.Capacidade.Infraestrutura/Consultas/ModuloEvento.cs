/*
 * Counts, for each kind of event type, how many recorded events of that kind use it. Every handler
 * names one table and its tipo column, so the reply is that table's row count for the identity.
 * The five handlers differ only in the request type and the table, which keeps each event type's
 * count apart from the others.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasTipoEventoAlarme, SomaReferenciasTipoEventoAlarme>,
        QueryHandler<ObterSomaReferenciasTipoEventoGasto, SomaReferenciasTipoEventoGasto>,
        QueryHandler<ObterSomaReferenciasTipoEventoManutencao, SomaReferenciasTipoEventoManutencao>,
        QueryHandler<ObterSomaReferenciasTipoEventoOcupacao, SomaReferenciasTipoEventoOcupacao>,
        QueryHandler<ObterSomaReferenciasTipoEventoSensor, SomaReferenciasTipoEventoSensor>
    {
        public async Task<SomaReferenciasTipoEventoAlarme> Handle(ObterSomaReferenciasTipoEventoAlarme request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "evento_alarme.tipo").NoSync());

        /// <summary>
        /// Only evento_gasto rows are checked, so a row in another event table with the same number
        /// in its tipo column isn't counted here.
        /// </summary>
        public async Task<SomaReferenciasTipoEventoGasto> Handle(ObterSomaReferenciasTipoEventoGasto request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "evento_gasto.tipo").NoSync());

        /// <summary>
        /// Reads evento_manutencao.tipo; the answer is zero when no row there holds the identity.
        /// </summary>
        public async Task<SomaReferenciasTipoEventoManutencao> Handle(ObterSomaReferenciasTipoEventoManutencao request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "evento_manutencao.tipo").NoSync());

        /// <summary>
        /// The same single-table count, over evento_ocupacao.tipo.
        /// </summary>
        public async Task<SomaReferenciasTipoEventoOcupacao> Handle(ObterSomaReferenciasTipoEventoOcupacao request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "evento_ocupacao.tipo").NoSync());

        /// <summary>
        /// The same single-table count, over evento_sensor.tipo. The ::int cast in each subquery
        /// turns PostgreSQL's bigint count into an int, which Consultar&lt;int&gt; reads.
        /// </summary>
        public async Task<SomaReferenciasTipoEventoSensor> Handle(ObterSomaReferenciasTipoEventoSensor request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "evento_sensor.tipo").NoSync());
    }
}
