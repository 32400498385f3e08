/*
 * Commands for sensor event types: register, with or without a chosen Identidade, rename, remove,
 * and query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor
{
    public record CadastrarTipoEventoSensor(string Nome) : Command;

    /// <summary>
    /// As a subtype of CadastrarTipoEventoSensor, it matches any code typed to the base command.
    /// </summary>
    public sealed record CadastrarTipoEventoSensorComIdentidade(int Identidade, string Nome)
        : CadastrarTipoEventoSensor(Nome);

    public sealed record AlterarNomeTipoEventoSensor(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoEventoSensor(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoEventoSensor(int Identidade) : Query<SomaReferenciasTipoEventoSensor>;
}
