/*
 * Removes the link between a controller and an event sensor. It follows the same sequence as the
 * operation-configuration sensor case: restore, check for not found, then remove inside a unit of
 * work. The identity pairs the controller identity with the event-sensor identity. The final event
 * carries the name and number read from the restored aggregate.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresControlador
{
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorControlador;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;    
    
    
    internal sealed class CasoUsoDescadastrarSensorControlador : CommandHandler<DescadastrarSensorControlador>
    {
        private readonly Bus bus;
        private readonly RepositorioSensorControlador repositorioSensorControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarSensorControlador(Bus bus, RepositorioSensorControlador repositorioSensorControlador, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioSensorControlador = repositorioSensorControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarSensorControlador request, CancellationToken cancellationToken)
        {
            // Built from both request values; neither part alone is passed to the repository.
            var identidade = new IdentidadeSensorControlador(new IdentidadeControlador(request.IdentidadeControlador), new IdentidadeEventoSensor(request.IdentidadeEventoSensor));

            var sensorControlador = await repositorioSensorControlador.Restaurar(identidade, cancellationToken).NoSync();

            // A null restore ends the call with a not-found event and opens no unit of work.
            if (sensorControlador == null)
            {
                return Resultado.Evento(new SensorControladorNaoEncontrado(request.IdentidadeControlador, request.IdentidadeEventoSensor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioSensorControlador.Remover(sensorControlador, unitOfWork.Context).NoSync();
                // Commit runs only if Remover completes, and the using block disposes the unit of
                // work in every case.
                unitOfWork.Commit();
            }

            // The name and number are read from the aggregate restored earlier, which stays in
            // memory after its removal from storage.
            return Resultado.Evento(new SensorControladorDescadastrado(request.IdentidadeControlador, request.IdentidadeEventoSensor, sensorControlador.Nome.Valor, sensorControlador.NumeroSensor.Valor));
        }
    }
}
