/*
 * Declares integer identities for company, work front and shift, and two yes/no planning
 * permission enums.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa
{
    public sealed record IdentidadeEmpresa(int Valor);

    public sealed record IdentidadeFrenteTrabalho(int Valor);

    public sealed record IdentidadeTurno(int Valor);

    /// <summary>
    /// NaoPermitido is declared first, so it is 0 and the default value.
    /// </summary>
    public enum PermissaoPlanejamento
    {
        NaoPermitido,
        Permitido,
    }

    public enum PermissaoVisualizacaoPlanejamento
    {
        NaoPermitido,
        Permitido,
    }
}
