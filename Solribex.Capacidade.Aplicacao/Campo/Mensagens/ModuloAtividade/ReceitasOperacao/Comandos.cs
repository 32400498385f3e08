/*
 * Commands that link and unlink a Receita and an Operacao, which together are identified by the
 * pair of ints.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao
{
    public sealed record CadastrarReceitaOperacao(int Receita, int Operacao) : Command;

    public sealed record DescadastrarReceitaOperacao(int Receita, int Operacao) : Command;
}
