/*
 * Events answering the Operacao commands. RecomendacaoOperacaoAlterada carries both new texts,
 * matching the command that changes Risco and Prevencao together. Refusals cover a duplicate
 * identity or name, an unknown identity, and a removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos
{
    public sealed record OperacaoCadastrada(int Identidade, int Atividade, string Nome, string Risco, string Prevencao) : EventMessage;

    public sealed record IdentidadeOperacaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeOperacaoJaExiste(string Nome) : EventMessage;

    public sealed record OperacaoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeOperacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record RecomendacaoOperacaoAlterada(int Identidade, string NovoRisco, string NovaPrevencao) : EventMessage;

    public sealed record NaoPermitidoDescadastrarOperacaoComSubordinados(int Identidade) : EventMessage;

    public sealed record OperacaoDescadastrada(int Identidade) : EventMessage;
}
