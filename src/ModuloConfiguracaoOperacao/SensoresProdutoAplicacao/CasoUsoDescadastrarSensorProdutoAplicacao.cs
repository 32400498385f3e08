/*
 * Handles removal of a sensor from an application product. It restores the record by the composite
 * product and sensor-event identity and removes it within a unit of work. A missing record yields
 * a not-found event. A successful removal yields an event carrying the removed record's name and
 * number.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;

    internal sealed class CasoUsoDescadastrarSensorProdutoAplicacao : CommandHandler<DescadastrarSensorProdutoAplicacao>
    {
        private readonly RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao;
        private readonly Bus bus;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarSensorProdutoAplicacao(
            Bus bus,
            RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioSensorProdutoAplicacao = repositorioSensorProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            DescadastrarSensorProdutoAplicacao request,
            CancellationToken cancellationToken)
        {
            // The record is keyed by the product and sensor-event pair, so both raw request values
            // are needed.
            var identidadeProdutoAplicacao = new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var identidade =
                new IdentidadeSensorProdutoAplicacao(identidadeProdutoAplicacao, identidadeEventoSensor);

            // Restaurar is called outside the unit of work, and its result is the instance later
            // passed to Remover.
            var sensorProdutoAplicacao =
                await repositorioSensorProdutoAplicacao.Restaurar(identidade, cancellationToken);

            // A missing record is reported as an event rather than an exception, and the event
            // repeats the request's raw identities.
            if (sensorProdutoAplicacao is null)
            {
                return Resultado.Evento(
                    new SensorProdutoAplicacaoNaoEncontrado(
                        request.IdentidadeProdutoAplicacao,
                        request.IdentidadeEventoSensor));
            }

            // Remover runs with the unit of work's context between Begin and Commit, so the
            // deletion is part of that transaction.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();
                await repositorioSensorProdutoAplicacao.Remover(sensorProdutoAplicacao, unitOfWork.Context);
                unitOfWork.Commit();
            }

            // The name and number come from the instance restored before removal, so the event
            // still describes the record after it has left storage.
            return Resultado.Evento(
                new SensorProdutoAplicacaoDescadastrado(
                    request.IdentidadeProdutoAplicacao,
                    request.IdentidadeEventoSensor,
                    sensorProdutoAplicacao.Nome.Valor,
                    sensorProdutoAplicacao.NumeroSensor.Valor));
        }
    }
}
