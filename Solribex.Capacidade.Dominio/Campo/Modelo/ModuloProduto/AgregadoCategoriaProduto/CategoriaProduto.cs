using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto
{
    public sealed class CategoriaProduto(IdentidadeCategoriaProduto identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeCategoriaProduto>(identidade, nome);

    public interface RepositorioCategoriaProduto : Repositorio<CategoriaProduto, IdentidadeCategoriaProduto>
    {
        Task<bool> Existe(IdentidadeCategoriaProduto identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeCategoriaProduto> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
