/*
 * Gives an expense event type only an identity and a name from its named base, with a repository
 * that adds nothing to RepositorioNomeado.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto
{
    public sealed class TipoEventoGasto(IdentidadeTipoEventoGasto identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeTipoEventoGasto>(identidade, nome);

    public interface RepositorioTipoEventoGasto : RepositorioNomeado<TipoEventoGasto, IdentidadeTipoEventoGasto>;
}
