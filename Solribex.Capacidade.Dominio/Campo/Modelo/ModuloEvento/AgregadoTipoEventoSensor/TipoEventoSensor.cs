/*
 * Models a sensor event type as a named aggregate with nothing beyond identity and name, stored
 * through a repository that adds nothing to RepositorioNomeado.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoSensor
{
    public sealed class TipoEventoSensor(IdentidadeTipoEventoSensor identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeTipoEventoSensor>(identidade, nome);

    public interface RepositorioTipoEventoSensor : RepositorioNomeado<TipoEventoSensor, IdentidadeTipoEventoSensor>;
}
