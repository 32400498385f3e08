/*
 * Commands for an Operacao under an Atividade, holding a name plus Risco and Prevencao texts.
 * AlterarOperacao replaces all three, AlterarNomeOperacao replaces only the name, and
 * AlterarRecomendacaoOperacao replaces the Risco and Prevencao pair. A query returns the
 * Operacao's reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes
{
    public record CadastrarOperacao(int IdentidadeAtividade, string Nome, string Risco, string Prevencao) : Command;

    /// <summary>
    /// This is a subtype of CadastrarOperacao, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarOperacaoComIdentidade(int Identidade, int IdentidadeAtividade, string Nome, string Risco, string Prevencao)
        : CadastrarOperacao(IdentidadeAtividade, Nome, Risco, Prevencao);

    public sealed record AlterarOperacao(int Identidade, string NovoNome, string NovoRisco, string NovaPrevencao) : Command;

    public sealed record AlterarNomeOperacao(int Identidade, string NovoNome) : Command;

    public sealed record AlterarRecomendacaoOperacao(int Identidade, string NovoRisco, string NovaPrevencao) : Command;

    public sealed record DescadastrarOperacao(int Identidade) : Command;

    public sealed record ObterSomaReferenciasOperacao(int Identidade) : Query<SomaReferenciasOperacao>;
}
