/*
 * Wraps a culture; the string constructor throws CultureNotFoundException for unknown names.
 */
using System.Globalization;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo
{
    public sealed record Idioma(CultureInfo Cultura)
    {
        public Idioma(string nome) : this(CultureInfo.GetCultureInfo(nome)) { }
    }
}
