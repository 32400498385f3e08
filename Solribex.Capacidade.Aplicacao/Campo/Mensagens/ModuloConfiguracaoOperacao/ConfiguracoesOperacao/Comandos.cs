/*
 * Commands to create a ConfiguracaoOperacao under an Operacao, rename it and remove it. Creation
 * takes no Identidade, so the caller cannot supply one.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao
{
    public sealed record CadastrarConfiguracaoOperacao(int Operacao, string Nome) : Command;

    public sealed record AlterarNomeConfiguracaoOperacao(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarConfiguracaoOperacao(int Identidade) : Command;
}
