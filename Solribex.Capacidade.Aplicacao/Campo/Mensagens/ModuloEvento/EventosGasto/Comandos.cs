/*
 * Commands for expense events. Each is registered under a type identity with a name, a unit of
 * measure and an optional default value, and may also carry an explicit identity through the
 * derived record. Updates can change all three values or one at a time.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto
{
    /// <summary>
    /// Unsealed because CadastrarEventoGastoComIdentidade derives from it; matching this type also
    /// matches the subtype.
    /// </summary>
    public record CadastrarEventoGasto(int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao) : Command;

    public sealed record CadastrarEventoGastoComIdentidade(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao)
        : CadastrarEventoGasto(IdentidadeTipo, Nome, UnidadeMedida, ValorPadrao);

    /// <summary>
    /// Default value precedes the unit here, the reverse of registration.
    /// </summary>
    public sealed record AlterarEventoGasto(int Identidade, string NovoNome, float? ValorPadrao, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarNomeEventoGasto(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeMedidaEventoGasto(int Identidade, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarValorPadraoEventoGasto(int Identidade, float? NovoValorPadrao) : Command;

    public sealed record DescadastrarEventoGasto(int Identidade) : Command;
}
