/*
 * Commands that register, rename, renumber and unregister a sensor of an operation configuration.
 * Every command names the sensor by the pair of operation-configuration and sensor-event
 * identities, and none of them has an identity of its own.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao
{
    public sealed record CadastrarSensorConfiguracaoOperacao(int IdentidadeConfiguracaoOperacao, int IdentidadeEventoSensor, string Nome, int NumeroSensor) : Command;

    public sealed record AlterarNomeSensorConfiguracaoOperacao(int IdentidadeConfiguracaoOperacao, int IdentidadeEventoSensor, string NovoNome) : Command;

    public sealed record AlterarNumeroSensorConfiguracaoOperacao(int IdentidadeConfiguracaoOperacao, int IdentidadeEventoSensor, int NovoNumeroSensor) : Command;

    public sealed record DescadastrarSensorConfiguracaoOperacao(int IdentidadeConfiguracaoOperacao, int IdentidadeEventoSensor) : Command;
}
