using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo
{
    public sealed class ChecklistVeiculo(IdentidadeChecklistVeiculo identidade, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeChecklistVeiculo>(identidade, nome);

    public interface RepositorioChecklistVeiculo : Repositorio<ChecklistVeiculo, IdentidadeChecklistVeiculo>
    {
        Task<bool> Existe(IdentidadeChecklistVeiculo identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeChecklistVeiculo> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
