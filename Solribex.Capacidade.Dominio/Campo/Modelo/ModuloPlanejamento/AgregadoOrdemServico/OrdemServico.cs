/*
 * Models a service order as a named aggregate under a fixed micro-planning, with a short name and
 * a creation date that start null and change through Alteracao.Aplicar. Two repository interfaces
 * split reads from writes; the write one also checks existence, name and short name, and issues
 * new identities.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico
{
    public sealed record DataCriacaoOrdemServico(DateTime Valor);

    public sealed class OrdemServico(IdentidadeOrdemServico identidade, IdentidadeMicroPlanejamento microPlanejamento, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeOrdemServico>(identidade, nome)
    {
        public IdentidadeMicroPlanejamento MicroPlanejamento { get; } = microPlanejamento;

        public NomeCurtoEntidade NomeCurto { get; private set; }

        /// <summary>
        /// Null until AlterarDataCriacao sets it; the constructor does not fill it.
        /// </summary>
        public DataCriacaoOrdemServico DataCriacao { get; private set; }

        public DomainEventCollection AlterarNomeCurto(NomeCurtoEntidade novoNomeCurto) =>
            Alteracao.Aplicar(NomeCurto, novoNomeCurto, valor => NomeCurto = valor);

        public DomainEventCollection AlterarDataCriacao(DataCriacaoOrdemServico novaDataCriacao) =>
            Alteracao.Aplicar(DataCriacao, novaDataCriacao, valor => DataCriacao = valor);
    }

    public interface RepositorioLeituraOrdemServico
    {
        Task<OrdemServico> Restaurar(IdentidadeOrdemServico identidade, CancellationToken cancellationToken);
    }

    public interface RepositorioOrdemServico : Repositorio<OrdemServico, IdentidadeOrdemServico>, RepositorioLeituraOrdemServico
    {
        /// <summary>Both bases declare it: one member, so that the handlers can call it on either.</summary>
        new Task<OrdemServico> Restaurar(IdentidadeOrdemServico identidade, CancellationToken cancellationToken);

        Task<bool> Existe(IdentidadeOrdemServico identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<bool> NomeCurtoExiste(NomeCurtoEntidade nomeCurto, CancellationToken cancellationToken);

        /// <summary>
        /// Yields the identity for a new order, so a caller obtains it from the repository before
        /// building the OrdemServico that requires it.
        /// </summary>
        Task<IdentidadeOrdemServico> CriarNovaIdentidade(CancellationToken cancellationToken);
    }
}
