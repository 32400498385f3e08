/*
 * Commands that link and unlink a Frota and an Atividade; the pair of ints identifies the link.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.FrotasAtividade
{
    public sealed record CadastrarFrotaAtividade(int Frota, int Atividade) : Command;

    public sealed record DescadastrarFrotaAtividade(int Frota, int Atividade) : Command;
}
