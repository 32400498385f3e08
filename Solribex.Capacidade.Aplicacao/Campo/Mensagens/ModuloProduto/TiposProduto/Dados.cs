/*
 * Result record of ObterSomaReferenciasTipoProduto, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Dados
{
    public sealed record SomaReferenciasTipoProduto(int Total);
}
