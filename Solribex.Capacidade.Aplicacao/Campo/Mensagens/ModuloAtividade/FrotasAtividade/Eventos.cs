/*
 * Events for creating or removing a Frota–Atividade link and for an unknown pair.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade.Eventos
{
    /// <summary>
    /// This record takes Atividade before Frota, the reverse of the commands' order.
    /// </summary>
    public sealed record FrotaAtividadeCadastrado(int Atividade, int Frota) : EventMessage;

    public sealed record FrotaAtividadeNaoEncontrado(int Frota, int Atividade) : EventMessage;

    public sealed record FrotaAtividadeDescadastrado(int Frota, int Atividade) : EventMessage;
}
