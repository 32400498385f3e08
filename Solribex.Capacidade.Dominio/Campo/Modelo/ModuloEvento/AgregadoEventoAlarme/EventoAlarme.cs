/*
 * Models an alarm event whose unit and default value come from AgregadoEventoComValorPadrao. It
 * also holds the identity of its alarm event type, read-only once constructed.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme
{
    public sealed class EventoAlarme(IdentidadeEventoAlarme identidade, IdentidadeTipoEventoAlarme tipo, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEventoComValorPadrao<IdentidadeEventoAlarme>(identidade, nome, unidadeMedida)
    {
        public IdentidadeTipoEventoAlarme TipoEventoAlarme { get; } = tipo;
    }

    public interface RepositorioEventoAlarme : RepositorioNomeado<EventoAlarme, IdentidadeEventoAlarme>;
}
