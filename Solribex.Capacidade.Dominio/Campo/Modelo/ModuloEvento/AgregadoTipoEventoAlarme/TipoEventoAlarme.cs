/*
 * Declares a named alarm event type with only identity and name. Alarm events hold its identity,
 * and it keeps no list of them.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoAlarme
{
    public sealed class TipoEventoAlarme(IdentidadeTipoEventoAlarme identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeTipoEventoAlarme>(identidade, nome);

    public interface RepositorioTipoEventoAlarme : RepositorioNomeado<TipoEventoAlarme, IdentidadeTipoEventoAlarme>;
}
