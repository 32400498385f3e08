/*
 * Handles a command that changes the sensor number of a controller sensor. The sensor is restored
 * by its composite controller and sensor-event identity, the aggregate applies the new number, and
 * the result is saved in a unit of work. Unlike the rename handler, this handler makes no
 * uniqueness check on the new value before saving.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresControlador
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorControlador;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoAlterarNumeroSensorControlador : CommandHandler<AlterarNumeroSensorControlador>
    {
        private readonly RepositorioSensorControlador repositorioSensorControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroSensorControlador(
            RepositorioSensorControlador repositorioSensorControlador,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorControlador = repositorioSensorControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarNumeroSensorControlador request,
            CancellationToken cancellationToken)
        {
            // The sensor is keyed by both identities together, so both raw request values are
            // wrapped before the lookup.
            var identidadeControlador = new IdentidadeControlador(request.IdentidadeControlador);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);
            var sensorControlador =
                await repositorioSensorControlador.Restaurar(
                    new IdentidadeSensorControlador(identidadeControlador, identidadeEventoSensor),
                    cancellationToken);

            // A missing sensor produces a not-found event that repeats the request's raw
            // identities, and nothing is written.
            if (sensorControlador is null)
            {
                return Resultado.Evento(
                    new SensorControladorNaoEncontrado(
                        request.IdentidadeControlador,
                        request.IdentidadeEventoSensor));
            }

            // The new number is wrapped in NumeroSensor before it reaches the aggregate. The
            // events returned by AlterarNumeroSensor are checked only for the no-change marker.
            var numeroSensor = new NumeroSensor(request.NovoNumeroSensor);
            var eventos = sensorControlador.AlterarNumeroSensor(numeroSensor);

            // Submitting the current number yields NenhumaAlteracaoFoiRealizada, so the handler
            // returns no events and writes nothing.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin, then Salvar with the unit of work's context, then Commit must run in this
            // order so the save belongs to the transaction.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();
                await repositorioSensorControlador.Salvar(sensorControlador, unitOfWork.Context);
                unitOfWork.Commit();
            };

            // The success event repeats the request's raw identities and the number exactly as
            // sent.
            return Resultado.Evento(
                new NumeroSensorControladorAlterado(request.IdentidadeControlador, request.IdentidadeEventoSensor, request.NovoNumeroSensor));
        }
    }
}
