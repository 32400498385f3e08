/*
 * Lists measurement units; implicit values run 0 (Unidade) to 7 (Real) in declaration order.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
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
