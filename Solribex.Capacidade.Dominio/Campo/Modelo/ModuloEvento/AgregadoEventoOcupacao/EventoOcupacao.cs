/*
 * Models an occupancy event with a unit of measure and a fixed occupancy-type identity. Unlike the
 * other event kinds here it derives from AgregadoEvento, so it has no default value. Both of its
 * repository interfaces add no members.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoOcupacao
{
    public sealed class EventoOcupacao(IdentidadeEventoOcupacao identidade, IdentidadeTipoEventoOcupacao tipo, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEvento<IdentidadeEventoOcupacao>(identidade, nome, unidadeMedida)
    {
        public IdentidadeTipoEventoOcupacao TipoEventoOcupacao { get; } = tipo;
    }

    public interface RepositorioLeituraEventoOcupacao : RepositorioNomeado<EventoOcupacao, IdentidadeEventoOcupacao>;

    public interface RepositorioEventoOcupacao : RepositorioLeituraEventoOcupacao;
}
