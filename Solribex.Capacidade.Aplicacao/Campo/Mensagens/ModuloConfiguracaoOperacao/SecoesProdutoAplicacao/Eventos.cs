/*
 * Defines the events published about a product-application section: its registration with offsets
 * and width, a refusal for a duplicate name, a refusal for a missing section, a rename, a change
 * of width and offsets, and its removal.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos
{
    public sealed record SecaoProdutoAplicacaoCadastrada(int Identidade, int ProdutoAplicacao, string Nome, float DeslocamentoX, float DeslocamentoY, double Largura) : EventMessage;

    public sealed record NomeSecaoProdutoAplicacaoJaExiste(string Nome) : EventMessage;

    public sealed record SecaoProdutoAplicacaoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeSecaoProdutoAplicacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record ConfiguracaoSecaoProdutoAplicacaoAlterado(int Identidade, float NovaLargura, float NovoDeslocamentoX, float NovoDeslocamentoY) : EventMessage;

    /// <summary>
    /// Repeats every field of the registration event, so a subscriber learns the removed section's
    /// last state without looking it up.
    /// </summary>
    public sealed record SecaoProdutoAplicacaoDescadastrada(int Identidade, int ProdutoAplicacao, string Nome, float DeslocamentoX, float DeslocamentoY, double Largura) : EventMessage;
}
