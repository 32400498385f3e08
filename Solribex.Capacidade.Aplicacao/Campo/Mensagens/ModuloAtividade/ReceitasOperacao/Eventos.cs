/*
 * Events for creating or removing a Receita–Operacao link and for an unknown pair; each record
 * takes Receita and then Operacao, matching the commands.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao.Eventos
{
    public sealed record ReceitaOperacaoCadastrado(int Receita, int Operacao) : EventMessage;

    public sealed record ReceitaOperacaoNaoEncontrado(int Receita, int Operacao) : EventMessage;

    public sealed record ReceitaOperacaoDescadastrado(int Receita, int Operacao) : EventMessage;
}
