/*
 * Commands that register, change and remove sensor events. The registration base is an open
 * record, so the variant with an explicit Identidade can inherit its fields.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor
{
    public record CadastrarEventoSensor(int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao) : Command;

    public sealed record CadastrarEventoSensorComIdentidade(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao)
        : CadastrarEventoSensor(IdentidadeTipo, Nome, UnidadeMedida, ValorPadrao);

    /// <summary>
    /// Positional order puts ValorPadrao before NovoUnidadeMedida, unlike the registration command,
    /// so build it in this order or with named arguments.
    /// </summary>
    public sealed record AlterarEventoSensor(int Identidade, string NovoNome, float? ValorPadrao, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarNomeEventoSensor(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeMedidaEventoSensor(int Identidade, UnidadeMedida NovoUnidadeMedida) : Command;

    /// <summary>
    /// Being float?, the new default may be null.
    /// </summary>
    public sealed record AlterarValorPadraoEventoSensor(int Identidade, float? NovoValorPadrao) : Command;

    public sealed record DescadastrarEventoSensor(int Identidade) : Command;
}
