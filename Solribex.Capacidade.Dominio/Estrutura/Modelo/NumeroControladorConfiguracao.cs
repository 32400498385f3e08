/*
 * Wraps a controller configuration number as a 16-bit short, from -32768 to 32767.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record NumeroControladorConfiguracao(short Valor);
}
