using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos
{
    public sealed record ChecklistVeiculoNaoEncontrado(int Identidade) : EventMessage;
}
