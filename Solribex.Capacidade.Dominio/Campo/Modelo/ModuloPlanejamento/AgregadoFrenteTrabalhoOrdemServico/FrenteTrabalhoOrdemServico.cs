/*
 * Links a work front to a service order; the aggregate holds only the pair identity and relies on
 * the generic repository for storage.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoOrdemServico
{
    public sealed class FrenteTrabalhoOrdemServico(IdentidadeFrenteTrabalhoOrdemServico identidade) : Agregado<IdentidadeFrenteTrabalhoOrdemServico>(identidade);

    public interface RepositorioFrenteTrabalhoOrdemServico : Repositorio<FrenteTrabalhoOrdemServico, IdentidadeFrenteTrabalhoOrdemServico>;
}
