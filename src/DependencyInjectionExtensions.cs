/*
 * Wraps a sequence so that an exception thrown while advancing it is swallowed and enumeration
 * keeps going, yielding only the elements that were produced without error.
 */
using System.Collections.Generic;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso
{
    internal static class DependencyInjectionExtensions
    {
        public static IEnumerable<T> IgnoreErrors<T>(this IEnumerable<T> source)
        {
            using (var enumerator = source.GetEnumerator())
            {
                while (true)
                {
                    bool canAdvance;
                    // Only MoveNext is guarded, so a throw leads to another attempt to advance
                    // rather than ending the sequence.
                    try { canAdvance = enumerator.MoveNext(); }
                    catch { continue; }
                    if (!canAdvance) yield break;
                    yield return enumerator.Current;
                }
            }
        }
    }
}
