/*
 * Commands for a section of a ProdutoAplicacao, with a name, an X and Y offset and a Largura, all
 * float. The name and the geometry change through separate commands.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao
{
    public sealed record CadastrarSecaoProdutoAplicacao(int IdentidadeProdutoAplicacao, string Nome, float DeslocamentoX, float DeslocamentoY, float Largura) : Command;

    public sealed record AlterarNomeSecaoProdutoAplicacao(int Identidade, string NovoNome) : Command;

    /// <summary>
    /// This command takes Largura first and then X and Y, unlike creation. All three are float, so
    /// a swap still compiles.
    /// </summary>
    public sealed record AlterarConfiguracaoSecaoProdutoAplicacao(int Identidade, float NovaLargura, float NovoDeslocamentoX, float NovoDeslocamentoY) : Command;

    public sealed record DescadastrarSecaoProdutoAplicacao(int Identidade) : Command;
}
