/*
 * Models a maintenance event type as a bare named aggregate; everything it can do, and everything
 * its repository offers, comes from the named generic bases.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao
{
    public sealed class TipoEventoManutencao(IdentidadeTipoEventoManutencao identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeTipoEventoManutencao>(identidade, nome);

    public interface RepositorioTipoEventoManutencao : RepositorioNomeado<TipoEventoManutencao, IdentidadeTipoEventoManutencao>;
}
