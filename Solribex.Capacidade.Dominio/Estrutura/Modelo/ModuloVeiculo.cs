namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo
{
    public sealed record IdentidadeFrota(int Valor);
}
