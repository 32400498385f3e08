/*
 * Result record of ObterSomaReferenciasProduto, plus ReferenciaProduto wrapping one Identidade.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados
{
    public sealed record SomaReferenciasProduto(int Total);

    public sealed record ReferenciaProduto(int Identidade);
}
