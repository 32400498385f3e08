/*
 * Commands for maintenance events. Each is registered under a type identity with a name, a unit of
 * measure and an optional default value, either with a system-chosen identity or with one supplied
 * through the derived record. Updates can replace name, default value and unit together or alter
 * one of them alone.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao
{
    /// <summary>
    /// Unsealed so that CadastrarEventoManutencaoComIdentidade can extend it; matching on this type
    /// also matches that subtype.
    /// </summary>
    public record CadastrarEventoManutencao(int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao) : Command;

    public sealed record CadastrarEventoManutencaoComIdentidade(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida, float? ValorPadrao)
        : CadastrarEventoManutencao(IdentidadeTipo, Nome, UnidadeMedida, ValorPadrao);

    /// <summary>
    /// Positional order puts the default value before the unit, unlike registration.
    /// </summary>
    public sealed record AlterarEventoManutencao(int Identidade, string NovoNome, float? ValorPadrao, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarNomeEventoManutencao(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeMedidaEventoManutencao(int Identidade, UnidadeMedida NovoUnidadeMedida) : Command;

    /// <summary>
    /// Accepts null as the new default value.
    /// </summary>
    public sealed record AlterarValorPadraoEventoManutencao(int Identidade, float? NovoValorPadrao) : Command;

    public sealed record DescadastrarEventoManutencao(int Identidade) : Command;
}
