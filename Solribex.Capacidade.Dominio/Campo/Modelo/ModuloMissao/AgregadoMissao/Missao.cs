/*
 * Models a mission as an operational contract aggregate with an application-map text; name, dates
 * and open flag live in AgregadoContrato. Its repository joins the generic one with the read-side
 * Existe and adds a name lookup.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao
{
    /// <summary>The work of an operational contract on a field: named, dated and opened as a contract is, with its application map.</summary>
    public sealed class Missao(IdentidadeMissao identidade, NomeEntidade nome, DateTime? dataInicio, DateTime? dataFim, bool estaAberta, string mapaAplicacao)
        : AgregadoContrato<IdentidadeMissao>(identidade, nome, dataInicio, dataFim, estaAberta)
    {
        /// <summary>
        /// Builds a bare mission from its identity alone: no name, no dates, closed, and no map.
        /// </summary>
        public Missao(IdentidadeMissao identidade) : this(identidade, null, null, null, false, null)
        {
        }

        public bool EstaAberta => EstaAberto;

        public string MapaAplicacao { get; private set; } = mapaAplicacao;

        /// <summary>
        /// Clearing passes null to the inherited AlterarNome, as RemoveMapaAplicacao does with
        /// AlterarMapaAplicacao, so removal takes the normal change path.
        /// </summary>
        public DomainEventCollection RemoveNome() => AlterarNome(null);

        public DomainEventCollection AlterarMapaAplicacao(string novoMapa) => Alteracao.Aplicar(MapaAplicacao, novoMapa, valor => MapaAplicacao = valor);

        public DomainEventCollection RemoveMapaAplicacao() => AlterarMapaAplicacao(null);
    }

    public interface RepositorioLeituraMissao
    {
        Task<bool> Existe(IdentidadeMissao identidade, CancellationToken cancellationToken);
    }

    public interface RepositorioMissao : Repositorio<Missao, IdentidadeMissao>, RepositorioLeituraMissao
    {
        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);
    }
}
