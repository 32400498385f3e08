/*
 * Events answering the ChecklistVeiculo commands. Success records cover creation, renaming and
 * removal. Refusals cover a duplicate identity or name, an unknown identity, and a removal blocked
 * by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos
{
    public sealed record ChecklistVeiculoCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeChecklistVeiculoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeChecklistVeiculoJaExiste(string Nome) : EventMessage;

    public sealed record ChecklistVeiculoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeChecklistVeiculoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarChecklistVeiculoComSubordinados(int Identidade) : EventMessage;

    public sealed record ChecklistVeiculoDescadastrado(int Identidade) : EventMessage;
}
