namespace Solribex.Capacidade.Aplicacao.Estrutura.Mensagens
{
    /// <summary>An event's unit of measure; the model's <c>UnidadeMedida</c> has the same names.</summary>
    public enum UnidadeMedida
    {
        Unidade,
        Percentual,
        Litro,
        Quilograma,
        Quilometro,
        Hectare,
        Hora,
        Real,
    }
}
