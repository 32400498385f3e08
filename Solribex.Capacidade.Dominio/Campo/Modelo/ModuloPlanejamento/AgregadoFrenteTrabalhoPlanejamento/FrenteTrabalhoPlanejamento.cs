/*
 * Links a work front to a planning; the pair identity is the whole state, and the repository adds
 * nothing to the generic one.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoPlanejamento
{
    public sealed class FrenteTrabalhoPlanejamento(IdentidadeFrenteTrabalhoPlanejamento identidade) : Agregado<IdentidadeFrenteTrabalhoPlanejamento>(identidade);

    public interface RepositorioFrenteTrabalhoPlanejamento : Repositorio<FrenteTrabalhoPlanejamento, IdentidadeFrenteTrabalhoPlanejamento>;
}
