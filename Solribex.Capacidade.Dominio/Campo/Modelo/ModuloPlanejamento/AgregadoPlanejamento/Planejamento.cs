/*
 * A named planning aggregate with two repository views. The read view only restores a planning or
 * checks that one exists. The full view adds the generic Repositorio writes, a check for a taken
 * name and the making of a new identity. A handler can depend on the narrower read view where it
 * needs no writes.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento
{
    public sealed class Planejamento(IdentidadePlanejamento identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadePlanejamento>(identidade, nome);

    public interface RepositorioLeituraPlanejamento
    {
        Task<Planejamento> Restaurar(IdentidadePlanejamento identidade, CancellationToken cancellationToken);

        Task<bool> Existe(IdentidadePlanejamento identidade, CancellationToken cancellationToken);
    }

    public interface RepositorioPlanejamento : Repositorio<Planejamento, IdentidadePlanejamento>, RepositorioLeituraPlanejamento
    {
        /// <summary>Both bases declare it: one member, so that the handlers can call it on either.</summary>
        new Task<Planejamento> Restaurar(IdentidadePlanejamento identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<IdentidadePlanejamento> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
