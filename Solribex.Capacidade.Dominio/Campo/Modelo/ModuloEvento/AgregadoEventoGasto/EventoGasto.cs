/*
 * Models an expense event whose unit and default value come from AgregadoEventoComValorPadrao. The
 * expense event type's identity is fixed by the constructor and has no setter.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoGasto
{
    public sealed class EventoGasto(IdentidadeEventoGasto identidade, IdentidadeTipoEventoGasto tipo, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEventoComValorPadrao<IdentidadeEventoGasto>(identidade, nome, unidadeMedida)
    {
        public IdentidadeTipoEventoGasto TipoEventoGasto { get; } = tipo;
    }

    public interface RepositorioEventoGasto : RepositorioNomeado<EventoGasto, IdentidadeEventoGasto>;
}
