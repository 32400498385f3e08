/*
 * Models a sensor event whose unit and default value come from AgregadoEventoComValorPadrao, with
 * the sensor event type's identity set once by the constructor. Its repository adds nothing to
 * RepositorioNomeado.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor
{
    public sealed class EventoSensor(IdentidadeEventoSensor identidade, IdentidadeTipoEventoSensor tipo, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEventoComValorPadrao<IdentidadeEventoSensor>(identidade, nome, unidadeMedida)
    {
        public IdentidadeTipoEventoSensor TipoEventoSensor { get; } = tipo;
    }

    public interface RepositorioEventoSensor : RepositorioNomeado<EventoSensor, IdentidadeEventoSensor>;
}
