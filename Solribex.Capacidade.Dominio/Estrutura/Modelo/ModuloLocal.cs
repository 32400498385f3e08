/*
 * Declares integer identities for farm, block and field, each a distinct record type.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal
{
    public sealed record IdentidadeFazenda(int Valor);

    public sealed record IdentidadeBloco(int Valor);

    public sealed record IdentidadeTalhao(int Valor);
}
