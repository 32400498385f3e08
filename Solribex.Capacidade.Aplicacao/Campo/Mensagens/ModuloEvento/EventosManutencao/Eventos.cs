/*
 * Event records for maintenance events: registration, changes of name, unit and default value,
 * removal, and outcomes for an existing identity or name or a missing entry. Each derives from
 * EventMessage and is keyed by the integer Identidade, except the name-only one.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos
{
    /// <summary>
    /// Carries identity, type and name only; the unit and default value are not part of this event.
    /// </summary>
    public sealed record EventoManutencaoCadastrado(int Identidade, int IdentidadeTipo, string Nome) : EventMessage;

    public sealed record IdentidadeEventoManutencaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEventoManutencaoJaExiste(string Nome) : EventMessage;

    public sealed record EventoManutencaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeEventoManutencaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeMedidaEventoManutencaoAlterada(int Identidade, UnidadeMedida NovoUnidadeMedida) : EventMessage;

    public sealed record ValorPadraoEventoManutencaoAlterado(int Identidade, float? NovoValorPadrao) : EventMessage;

    public sealed record EventoManutencaoDescadastrado(int Identidade) : EventMessage;
}
