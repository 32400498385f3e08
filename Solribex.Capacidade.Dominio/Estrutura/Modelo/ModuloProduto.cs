/*
 * Declares integer identities for product category, product type, product and recipe, each its own
 * record type.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto
{
    public sealed record IdentidadeCategoriaProduto(int Valor);

    public sealed record IdentidadeTipoProduto(int Valor);

    public sealed record IdentidadeProduto(int Valor);

    public sealed record IdentidadeReceita(int Valor);
}
