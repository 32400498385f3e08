/*
 * Wraps one float in an immutable record that is compared by its Valor.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record ValorPadrao(float Valor);
}
