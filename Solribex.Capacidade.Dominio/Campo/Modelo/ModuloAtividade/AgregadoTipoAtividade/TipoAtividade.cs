/*
 * Declares a named activity type with no state beyond identity and name, and a repository built on
 * RepositorioNomeado with no extra members.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade
{
    public sealed class TipoAtividade(IdentidadeTipoAtividade identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeTipoAtividade>(identidade, nome);

    public interface RepositorioTipoAtividade : RepositorioNomeado<TipoAtividade, IdentidadeTipoAtividade>;
}
