/*
 * Wraps a percentage as a double; no range is enforced here.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record Porcentagem(double Valor);
}
