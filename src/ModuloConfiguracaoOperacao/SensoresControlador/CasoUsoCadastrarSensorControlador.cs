/*
 * Registers a new sensor under an existing controller. The public Handle wraps the raw name and
 * number into value objects, rejects a name already in use, and confirms the controller exists. It
 * then passes control to a private Handle overload that builds the aggregate and adds it inside a
 * unit of work. Validation failures come back as a single event rather than an exception. The
 * success event is built from the new aggregate's values.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresControlador
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorControlador;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoCadastrarSensorControlador : CommandHandler<CadastrarSensorControlador>
    {
        private readonly RepositorioSensorControlador repositorioSensorControlador;
        private readonly RepositorioControlador repositorioControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarSensorControlador(
            RepositorioSensorControlador repositorioSensorControlador,
            RepositorioControlador repositorioControlador,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorControlador = repositorioSensorControlador;
            this.repositorioControlador = repositorioControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            CadastrarSensorControlador request,
            CancellationToken cancellationToken)
        {
            // Building Atributos first makes the constructors for the name and number value
            // objects run before any repository call.
            var atributos = new Atributos(request.Nome, request.NumeroSensor);

            // PreValidacao returns null when the name is free and otherwise the event collection
            // to return as it is. Null, not an empty collection, is the signal to continue.
            var erros = await PreValidacao(atributos, cancellationToken);

            if (erros != null)
                return erros;

            var identidadeControlador = new IdentidadeControlador(request.IdentidadeControlador);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            // The name check runs before the controller check. A duplicate name under a missing
            // controller therefore reports NomeSensorControladorJaExiste, not
            // ControladorNaoEncontrado.
            var controladorConfiguracaoFoiEncontrada =
                await repositorioControlador.Existe(identidadeControlador, cancellationToken);

            if (!controladorConfiguracaoFoiEncontrada)
            {
                return Resultado.Evento(
                    new ControladorNaoEncontrado(
                        request.IdentidadeControlador));
            }

            // Only the controller's existence is verified. The new identity pairs it with the
            // request's sensor-event identity as given.
            var identidade =
                new IdentidadeSensorControlador(identidadeControlador, identidadeEventoSensor);

            return await Handle(identidade, atributos, cancellationToken);
        }

        /// <summary>
        /// Returns a one-event result when the sensor-controller repository already holds the name,
        /// or null so that Handle goes on.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado =
                await repositorioSensorControlador.NomeExiste(atributos.Nome, cancellationToken);

            if (nomeFoiEncontrado)
                return Resultado.Evento(
                    new NomeSensorControladorJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// This overload takes values that have already been validated and repeats none of the
        /// checks.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeSensorControlador identidade,
            Atributos atributos,
            CancellationToken cancellationToken)
        {
            // The aggregate is created from the validated value objects, and nothing is stored
            // until Adicionar runs with the unit of work's context below.
            var sensorControlador =
                new SensorControlador(identidade, atributos.Nome, atributos.NumeroSensor);

            // The unit of work runs Begin, then Adicionar, then Commit, so the addition is
            // committed only after it has completed.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();
                await repositorioSensorControlador.Adicionar(sensorControlador, unitOfWork.Context);
                unitOfWork.Commit();
            }

            // The event fields are read back from the aggregate's Identidade, Nome and
            // NumeroSensor, so they show the values as the value objects hold them.
            return Resultado.Evento(
                new SensorControladorCadastrado(
                    sensorControlador.Identidade.Controlador.Valor,
                    sensorControlador.Identidade.EventoSensor.Valor,
                    sensorControlador.Nome.Valor,
                    sensorControlador.NumeroSensor.Valor));
        }

        /// <summary>
        /// Groups the wrapped name and number so both are built once and shared by PreValidacao and
        /// the private Handle.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly NumeroSensor NumeroSensor;

            public Atributos(string nome, int numeroSensor)
            {
                Nome = new NomeEntidade(nome);
                NumeroSensor = new NumeroSensor(numeroSensor);
            }
        }
    }
}
