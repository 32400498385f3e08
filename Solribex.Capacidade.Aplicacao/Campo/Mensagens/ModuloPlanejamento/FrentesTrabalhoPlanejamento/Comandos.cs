/*
 * Commands that link and unlink a work front and a planning, naming the pair by two integer
 * identities.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento
{
    public sealed record CadastrarFrenteTrabalhoPlanejamento(int IdentidadeFrenteTrabalho, int IdentidadePlanejamento) : Command;

    public sealed record DescadastrarFrenteTrabalhoPlanejamento(int IdentidadeFrenteTrabalho, int IdentidadePlanejamento) : Command;
}
