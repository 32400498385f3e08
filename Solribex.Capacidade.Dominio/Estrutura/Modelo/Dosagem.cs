/*
 * Wraps a dosage as a float with record value equality.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record Dosagem(float Valor);
}
