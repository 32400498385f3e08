/*
 * Events that answer the controller-sensor commands. Successful ones echo the controller and
 * sensor-event pair along with the changed value. The duplicate-name and not-found events report
 * refused commands instead.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador.Eventos
{
    public sealed record SensorControladorCadastrado(int Controlador, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;

    /// <summary>
    /// Identifies the refused command only by the name, not by the controller or the sensor.
    /// </summary>
    public sealed record NomeSensorControladorJaExiste(string Nome) : EventMessage;

    public sealed record SensorControladorNaoEncontrado(int Controlador, int EventoSensor) : EventMessage;

    public sealed record NomeSensorControladorAlterado(int Controlador, int EventoSensor, string NovoNome) : EventMessage;

    public sealed record NumeroSensorControladorAlterado(int Controlador, int EventoSensor, int NovoNumeroSensor) : EventMessage;

    /// <summary>
    /// Carries the sensor's name and number alongside its key.
    /// </summary>
    public sealed record SensorControladorDescadastrado(int Controlador, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;
}
