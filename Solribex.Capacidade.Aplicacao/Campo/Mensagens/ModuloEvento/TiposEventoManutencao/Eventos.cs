/*
 * Event records for maintenance event types: registration, rename, removal, and outcomes for an
 * existing identity or name, a missing entry, or a removal refused while subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Eventos
{
    public sealed record TipoEventoManutencaoCadastrado(int Identidade, string Nome) : EventMessage;

    /// <summary>
    /// Carries just the Identidade that already exists.
    /// </summary>
    public sealed record IdentidadeTipoEventoManutencaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoManutencaoJaExiste(string Nome) : EventMessage;

    public sealed record TipoEventoManutencaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoManutencaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoEventoManutencaoComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoEventoManutencaoDescadastrado(int Identidade) : EventMessage;
}
