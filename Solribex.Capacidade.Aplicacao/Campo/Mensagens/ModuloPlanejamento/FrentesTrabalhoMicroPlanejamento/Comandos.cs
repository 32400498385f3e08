/*
 * Commands that link and unlink a work front and a micro planning, each naming the pair by their
 * two integer identities.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento
{
    public sealed record CadastrarFrenteTrabalhoMicroPlanejamento(int IdentidadeFrenteTrabalho, int IdentidadeMicroPlanejamento) : Command;

    public sealed record DescadastrarFrenteTrabalhoMicroPlanejamento(int IdentidadeFrenteTrabalho, int IdentidadeMicroPlanejamento) : Command;
}
