/*
 * EventMessage records for MicroPlanejamento, each carrying only the values that identify its
 * outcome. The JaExiste records for Nome and NomeCurto carry the clashing text rather than an
 * Identidade.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos
{
    public sealed record MicroPlanejamentoCadastrado(int Identidade, int IdentidadePlanejamento, string Nome, string NomeCurto) : EventMessage;

    /// <summary>
    /// Positional order is IdentidadePlanejamento first, then Identidade, the reverse of
    /// MicroPlanejamentoCadastrado, so positional construction and deconstruction must follow it.
    /// </summary>
    public sealed record IdentidadeMicroPlanejamentoJaExiste(int IdentidadePlanejamento, int Identidade) : EventMessage;

    public sealed record NomeMicroPlanejamentoJaExiste(string Nome) : EventMessage;

    public sealed record NomeCurtoMicroPlanejamentoJaExiste(string NomeCurto) : EventMessage;

    public sealed record MicroPlanejamentoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeMicroPlanejamentoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NomeCurtoMicroPlanejamentoAlterado(int Identidade, string NovoNomeCurto) : EventMessage;

    public sealed record NaoPermitidoDescadastrarMicroPlanejamentoComSubordinados(int Identidade) : EventMessage;

    public sealed record MicroPlanejamentoDescadastrado(int Identidade) : EventMessage;
}
