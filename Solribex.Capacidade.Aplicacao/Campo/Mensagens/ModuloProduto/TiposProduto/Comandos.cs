/*
 * Command and Query records for TipoProduto, created under an IdentidadeCategoria.
 * CadastrarTipoProdutoComIdentidade passes IdentidadeCategoria and Nome to the base command and
 * adds Identidade, so a test for CadastrarTipoProduto also matches it.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto
{
    public record CadastrarTipoProduto(int IdentidadeCategoria, string Nome) : Command;

    public sealed record CadastrarTipoProdutoComIdentidade(int Identidade, int IdentidadeCategoria, string Nome) : CadastrarTipoProduto(IdentidadeCategoria, Nome);

    public sealed record AlterarNomeTipoProduto(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoProduto(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoProduto(int Identidade) : Query<SomaReferenciasTipoProduto>;
}
