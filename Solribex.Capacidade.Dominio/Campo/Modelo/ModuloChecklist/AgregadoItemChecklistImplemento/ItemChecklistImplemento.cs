using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento
{
    public sealed class ItemChecklistImplemento(IdentidadeItemChecklistImplemento identidade, IdentidadeChecklistImplemento checklistImplemento, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeItemChecklistImplemento>(identidade, nome)
    {
        public IdentidadeChecklistImplemento IdentidadeChecklistImplemento { get; } = checklistImplemento;
    }

    public interface RepositorioItemChecklistImplemento : Repositorio<ItemChecklistImplemento, IdentidadeItemChecklistImplemento>
    {
        Task<bool> Existe(IdentidadeItemChecklistImplemento identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeItemChecklistImplemento> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
