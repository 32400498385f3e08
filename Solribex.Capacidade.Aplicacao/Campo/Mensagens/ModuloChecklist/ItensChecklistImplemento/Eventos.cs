/*
 * Events answering the ChecklistImplemento item commands. Creation reports the owning checklist
 * along with the name. Refusals cover a duplicate identity or name, an unknown identity, and a
 * removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Eventos
{
    public sealed record ItemChecklistImplementoCadastrado(int Identidade, int ChecklistImplemento, string Nome) : EventMessage;

    public sealed record IdentidadeItemChecklistImplementoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeItemChecklistImplementoJaExiste(string Nome) : EventMessage;

    public sealed record ItemChecklistImplementoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeItemChecklistImplementoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarItemChecklistImplementoComSubordinados(int Identidade) : EventMessage;

    public sealed record ItemChecklistImplementoDescadastrado(int Identidade) : EventMessage;
}
