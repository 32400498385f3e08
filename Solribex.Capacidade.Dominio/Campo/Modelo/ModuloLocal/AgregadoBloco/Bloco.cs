using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco
{
    public sealed class Bloco(IdentidadeBloco identidade, IdentidadeFazenda fazenda, NomeEntidade nome) : AgregadoLocal<IdentidadeBloco>(identidade, nome)
    {
        public IdentidadeFazenda Fazenda { get; } = fazenda;
    }

    public interface RepositorioBloco : Repositorio<Bloco, IdentidadeBloco>
    {
        Task<bool> Existe(IdentidadeBloco identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadeBloco> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
