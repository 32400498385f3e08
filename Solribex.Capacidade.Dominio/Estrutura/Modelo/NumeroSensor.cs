/*
 * Wraps a sensor number in a record, compared by value.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record NumeroSensor(int Valor);
}
