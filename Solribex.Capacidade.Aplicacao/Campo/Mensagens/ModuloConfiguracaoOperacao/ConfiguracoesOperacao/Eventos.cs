/*
 * Events for ConfiguracaoOperacao. Creation reports an Identidade that the command did not carry,
 * together with the Operacao and the name. Removal repeats the name, and refusals cover a
 * duplicate name or an unknown identity.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos
{
    public sealed record ConfiguracaoOperacaoCadastrada(int Identidade, int Operacao, string Nome) : EventMessage;

    public sealed record NomeConfiguracaoOperacaoJaExiste(string Nome) : EventMessage;

    public sealed record ConfiguracaoOperacaoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeConfiguracaoOperacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record ConfiguracaoOperacaoDescadastrada(int Identidade, string Nome) : EventMessage;
}
