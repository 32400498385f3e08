/*
 * Events answering the ChecklistImplemento commands. Success records cover creation, renaming and
 * removal. Refusals cover a duplicate identity or name, an unknown identity, and a removal blocked
 * by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos
{
    public sealed record ChecklistImplementoCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeChecklistImplementoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeChecklistImplementoJaExiste(string Nome) : EventMessage;

    public sealed record ChecklistImplementoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeChecklistImplementoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarChecklistImplementoComSubordinados(int Identidade) : EventMessage;

    public sealed record ChecklistImplementoDescadastrado(int Identidade) : EventMessage;
}
