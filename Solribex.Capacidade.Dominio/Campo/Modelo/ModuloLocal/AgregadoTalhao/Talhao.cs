using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao
{
    public sealed class Talhao(IdentidadeTalhao identity, IdentidadeBloco bloco, NomeEntidade nome) : AgregadoLocal<IdentidadeTalhao>(identity, nome)
    {
        public IdentidadeBloco Bloco { get; } = bloco;
    }

    public interface RepositorioTalhao : Repositorio<Talhao, IdentidadeTalhao>
    {
        Task<bool> Existe(IdentidadeTalhao identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeTalhao> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
