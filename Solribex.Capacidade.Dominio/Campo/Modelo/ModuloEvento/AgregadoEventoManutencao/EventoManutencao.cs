/*
 * Models a maintenance event with a unit, a default value and a fixed maintenance-type identity.
 * Its two repository interfaces add no members: the read one extends RepositorioNomeado, and the
 * full one extends the read one.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao
{
    public sealed class EventoManutencao(IdentidadeEventoManutencao identidade, IdentidadeTipoEventoManutencao tipo, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEventoComValorPadrao<IdentidadeEventoManutencao>(identidade, nome, unidadeMedida)
    {
        public IdentidadeTipoEventoManutencao TipoEventoManutencao { get; } = tipo;
    }

    public interface RepositorioLeituraEventoManutencao : RepositorioNomeado<EventoManutencao, IdentidadeEventoManutencao>;

    public interface RepositorioEventoManutencao : RepositorioLeituraEventoManutencao;
}
