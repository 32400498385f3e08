/*
 * Declares the person identity and access levels; Usuario is 0, the default.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa
{
    public sealed record IdentidadePessoa(int Valor);

    public enum NivelAcesso
    {
        Usuario,
        Administrador,
    }
}
