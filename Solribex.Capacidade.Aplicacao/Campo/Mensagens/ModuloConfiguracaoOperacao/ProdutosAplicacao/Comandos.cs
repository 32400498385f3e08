/*
 * Commands to create a ProdutoAplicacao under a ConfiguracaoOperacao given by int, rename it and
 * remove it; creation carries no Identidade.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao
{
    public sealed record CadastrarProdutoAplicacao(int IdentidadeConfiguracao, string Nome) : Command;

    public sealed record AlterarNomeProdutoAplicacao(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarProdutoAplicacao(int Identidade) : Command;
}
