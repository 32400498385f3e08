/*
 * Events answering the TipoImplemento commands. Success records cover creation, renaming,
 * checklist reassociation and removal. Refusals cover a duplicate identity or name, an unknown
 * identity, and a removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos
{
    public sealed record TipoImplementoCadastrado(int Identidade, string Nome, int? ChecklistImplemento) : EventMessage;

    public sealed record IdentidadeTipoImplementoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoImplementoJaExiste(string Nome) : EventMessage;

    public sealed record TipoImplementoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoImplementoAlterado(int Identidade, string NovoNome) : EventMessage;

    /// <summary>
    /// NovoChecklistImplemento may be null, just as it may be in the reassociation command.
    /// </summary>
    public sealed record ChecklistImplementoReassociado(int Identidade, int? NovoChecklistImplemento) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoImplementoComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoImplementoDescadastrado(int Identidade) : EventMessage;
}
