/*
 * Commands for alarm events. Each is registered under a type identity with a name, a unit of
 * measure and an optional default value. An explicit identity can be supplied through the derived
 * record. Updates can replace name, default value and unit together or change one of them alone.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme
{
    /// <summary>
    /// Unsealed so CadastrarEventoAlarmeComIdentidade can derive from it; a type test for this
    /// record also matches that variant.
    /// </summary>
    public record CadastrarEventoAlarme(int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao) : Command;

    public sealed record CadastrarEventoAlarmeComIdentidade(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao)
        : CadastrarEventoAlarme(IdentidadeTipo, Nome, UnidadeMedida, ValorPadrao);

    /// <summary>
    /// Takes the default value before the unit, the reverse of the registration order.
    /// </summary>
    public sealed record AlterarEventoAlarme(int Identidade, string NovoNome, float? ValorPadrao, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarNomeEventoAlarme(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeMedidaEventoAlarme(int Identidade, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarValorPadraoEventoAlarme(int Identidade, float? NovoValorPadrao) : Command;

    public sealed record DescadastrarEventoAlarme(int Identidade) : Command;
}
