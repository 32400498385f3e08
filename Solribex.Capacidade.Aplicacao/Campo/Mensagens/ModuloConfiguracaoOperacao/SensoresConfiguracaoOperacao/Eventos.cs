/*
 * Events that answer the operation-configuration sensor commands. Successful changes echo the
 * configuration and sensor-event pair together with the new value. The duplicate-name and
 * not-found events report why a command was refused.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao.Eventos
{
    public sealed record SensorConfiguracaoOperacaoCadastrado(int ConfiguracaoOperacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;

    /// <summary>
    /// Carries only the rejected name, with neither the configuration identity nor the sensor
    /// identity.
    /// </summary>
    public sealed record NomeSensorConfiguracaoOperacaoJaExiste(string Nome) : EventMessage;

    public sealed record SensorConfiguracaoOperacaoNaoEncontrado(int ConfiguracaoOperacao, int EventoSensor) : EventMessage;

    public sealed record NomeSensorConfiguracaoOperacaoAlterado(int ConfiguracaoOperacao, int EventoSensor, string NovoNome) : EventMessage;

    public sealed record NumeroSensorConfiguracaoOperacaoAlterado(int ConfiguracaoOperacao, int EventoSensor, int NovoNumeroSensor) : EventMessage;

    /// <summary>
    /// Repeats the name and number so subscribers can see what was removed.
    /// </summary>
    public sealed record SensorConfiguracaoOperacaoDescadastrado(int ConfiguracaoOperacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;
}
