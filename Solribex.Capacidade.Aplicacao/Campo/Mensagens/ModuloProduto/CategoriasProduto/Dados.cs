/*
 * Result record of ObterSomaReferenciasCategoriaProduto, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Dados
{
    public sealed record SomaReferenciasCategoriaProduto(int Total);
}
