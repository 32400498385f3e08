/*
 * Events answering the ChecklistVeiculo item commands. Creation reports the owning checklist along
 * with the name. Refusals cover a duplicate identity or name, an unknown identity, and a removal
 * blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Eventos
{
    public sealed record ItemChecklistVeiculoCadastrado(int Identidade, int ChecklistVeiculo, string Nome) : EventMessage;

    public sealed record IdentidadeItemChecklistVeiculoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeItemChecklistVeiculoJaExiste(string Nome) : EventMessage;

    public sealed record ItemChecklistVeiculoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeItemChecklistVeiculoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarItemChecklistVeiculoComSubordinados(int Identidade) : EventMessage;

    public sealed record ItemChecklistVeiculoDescadastrado(int Identidade) : EventMessage;
}
