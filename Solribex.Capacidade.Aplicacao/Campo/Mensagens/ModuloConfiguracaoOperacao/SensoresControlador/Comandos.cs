/*
 * Commands that register, rename, renumber and unregister a controller sensor. The controller
 * identity and the sensor-event identity together act as the key that each command must supply.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresControlador
{
    public sealed record CadastrarSensorControlador(int IdentidadeControlador, int IdentidadeEventoSensor, string Nome, int NumeroSensor) : Command;

    public sealed record AlterarNomeSensorControlador(int IdentidadeControlador, int IdentidadeEventoSensor, string NovoNome) : Command;

    public sealed record AlterarNumeroSensorControlador(int IdentidadeControlador, int IdentidadeEventoSensor, int NovoNumeroSensor) : Command;

    public sealed record DescadastrarSensorControlador(int IdentidadeControlador, int IdentidadeEventoSensor) : Command;
}
