using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo
{
    public sealed class Aplicativo(IdentidadeAplicativo identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeAplicativo>(identidade, nome);

    public interface RepositorioAplicativo : Repositorio<Aplicativo, IdentidadeAplicativo>
    {
        Task<bool> Existe(IdentidadeAplicativo identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeAplicativo> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
