/*
 * Event records for the link between a work front and a micro planning: created, not found, and
 * removed. Each carries the same two integer identities that the commands use.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento.Eventos
{
    public sealed record FrenteTrabalhoMicroPlanejamentoCadastrado(int IdentidadeFrenteTrabalho, int IdentidadeMicroPlanejamento) : EventMessage;

    public sealed record FrenteTrabalhoMicroPlanejamentoNaoEncontrado(int IdentidadeFrenteTrabalho, int IdentidadeMicroPlanejamento) : EventMessage;

    public sealed record FrenteTrabalhoMicroPlanejamentoDescadastrado(int IdentidadeFrenteTrabalho, int IdentidadeMicroPlanejamento) : EventMessage;
}
