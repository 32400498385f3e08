/*
 * Models the operational contract: the shared dates and open flag from AgregadoContrato, plus an
 * application map typed as object that AlterarMapaAplicacao replaces whole. Its existence check
 * sits in a separate read interface, which the full repository extends while adding the name
 * check.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional
{
    public sealed class ContratoOperacional(
        IdentidadeContratoOperacional identidade, NomeEntidade nome, DateTime? dataInicio, DateTime? dataFim, bool estaAberto, object mapaAplicacao)
        : AgregadoContrato<IdentidadeContratoOperacional>(identidade, nome, dataInicio, dataFim, estaAberto)
    {
        /// <summary>
        /// Because it is typed as object, the compiler puts no constraint on what is stored here.
        /// </summary>
        public object MapaAplicacao { get; private set; } = mapaAplicacao;

        public DomainEventCollection AlterarMapaAplicacao(object novoMapa) => Alteracao.Aplicar(MapaAplicacao, novoMapa, valor => MapaAplicacao = valor);
    }

    public interface RepositorioLeituraContratoOperacional
    {
        Task<bool> Existe(IdentidadeContratoOperacional identidade, CancellationToken cancellationToken);
    }

    public interface RepositorioContratoOperacional : Repositorio<ContratoOperacional, IdentidadeContratoOperacional>, RepositorioLeituraContratoOperacional
    {
        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);
    }
}
