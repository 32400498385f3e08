/*
 * Declares integer identities for each event kind and its type (alarm, expense, maintenance,
 * occupation, sensor), as separate records so one kind's identity cannot be passed where another's
 * is expected.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento
{
    public sealed record IdentidadeTipoEventoAlarme(int Valor);

    public sealed record IdentidadeTipoEventoGasto(int Valor);

    public sealed record IdentidadeTipoEventoManutencao(int Valor);

    public sealed record IdentidadeTipoEventoOcupacao(int Valor);

    public sealed record IdentidadeTipoEventoSensor(int Valor);

    public sealed record IdentidadeEventoAlarme(int Valor);

    public sealed record IdentidadeEventoGasto(int Valor);

    public sealed record IdentidadeEventoManutencao(int Valor);

    public sealed record IdentidadeEventoOcupacao(int Valor);

    public sealed record IdentidadeEventoSensor(int Valor);

    /// <summary>
    /// Produtiva is 0, so it is the default value.
    /// </summary>
    public enum ClassificacaoTipoEventoOcupacao
    {
        Produtiva,
        Improdutiva,
    }
}
