/*
 * Commands that register, change and remove occupancy events, each keyed by the integer Identidade
 * once it exists.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao
{
    public record CadastrarEventoOcupacao(int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida) : Command;

    /// <summary>
    /// Subtype of the registration command that also fixes the Identidade. It is assignable to the
    /// base type, but by record equality it never equals a base instance with the same fields.
    /// </summary>
    public sealed record CadastrarEventoOcupacaoComIdentidade(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida)
        : CadastrarEventoOcupacao(IdentidadeTipo, Nome, UnidadeMedida);

    public sealed record AlterarEventoOcupacao(int Identidade, string NovoNome, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record AlterarNomeEventoOcupacao(int Identidade, string NovoNome) : Command;

    public sealed record AlterarUnidadeMedidaEventoOcupacao(int Identidade, UnidadeMedida NovoUnidadeMedida) : Command;

    public sealed record DescadastrarEventoOcupacao(int Identidade) : Command;
}
