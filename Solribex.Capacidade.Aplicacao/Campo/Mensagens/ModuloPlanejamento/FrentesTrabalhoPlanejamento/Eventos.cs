/*
 * Event records for a work front and planning link: created, not found, and removed, each carrying
 * both integer identities and no other data.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento.Eventos
{
    public sealed record FrenteTrabalhoPlanejamentoCadastrado(int IdentidadeFrenteTrabalho, int IdentidadePlanejamento) : EventMessage;

    public sealed record FrenteTrabalhoPlanejamentoNaoEncontrado(int IdentidadeFrenteTrabalho, int IdentidadePlanejamento) : EventMessage;

    public sealed record FrenteTrabalhoPlanejamentoDescadastrado(int IdentidadeFrenteTrabalho, int IdentidadePlanejamento) : EventMessage;
}
