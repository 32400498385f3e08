/*
 * Declares integer identities for fleet, vehicle and device as distinct record types.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo
{
    public sealed record IdentidadeFrota(int Valor);

    public sealed record IdentidadeVeiculo(int Valor);

    public sealed record IdentidadeDispositivo(int Valor);
}
