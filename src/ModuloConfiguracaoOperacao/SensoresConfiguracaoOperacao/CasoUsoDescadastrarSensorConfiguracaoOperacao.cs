/*
 * Removes one sensor from an operation configuration. It restores the sensor by its composite
 * identity, returns a not-found event when the restore yields null, and otherwise removes it
 * inside a unit of work. The sensor's name and number are read from the in-memory aggregate after
 * removal, so the final event can describe what was deleted even though it is no longer stored.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao
{
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;    
    
    
    internal sealed class CasoUsoDescadastrarSensorConfiguracaoOperacao : CommandHandler<DescadastrarSensorConfiguracaoOperacao>
    {
        private readonly Bus bus;
        private readonly RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarSensorConfiguracaoOperacao(Bus bus, RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioSensorConfiguracaoOperacao = repositorioSensorConfiguracaoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarSensorConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            // The identity pairs the configuration identity with the event-sensor identity, both
            // taken from the request.
            var identidade = new IdentidadeSensorConfiguracaoOperacao(new IdentidadeConfiguracaoOperacao(request.IdentidadeConfiguracaoOperacao),                                                                                         
                                                                      new Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento.IdentidadeEventoSensor(request.IdentidadeEventoSensor));

            // The sensor is loaded in full rather than just checked for existence, because its
            // name and number are needed for the final event.
            var sensorConfiguracaoOperacao = await repositorioSensorConfiguracaoOperacao.Restaurar(identidade, cancellationToken).NoSync();

            if (sensorConfiguracaoOperacao == null)
            {
                return Resultado.Evento(new SensorConfiguracaoOperacaoNaoEncontrado(request.IdentidadeConfiguracaoOperacao, request.IdentidadeEventoSensor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Remover takes the whole aggregate and the unit's Context. Commit follows only if
                // Remover completes, and the using block disposes the unit either way.
                await repositorioSensorConfiguracaoOperacao.Remover(sensorConfiguracaoOperacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The identities come from the request, while the name and number come from the
            // aggregate restored above.
            return Resultado.Evento(new SensorConfiguracaoOperacaoDescadastrado(request.IdentidadeConfiguracaoOperacao, request.IdentidadeEventoSensor, 
                                                                                sensorConfiguracaoOperacao.Nome.Valor, sensorConfiguracaoOperacao.NumeroSensor.Valor));
        }
    }
}
