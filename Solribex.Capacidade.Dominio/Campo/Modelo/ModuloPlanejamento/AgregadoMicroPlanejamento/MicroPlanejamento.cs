/*
 * Models a micro-planning as a named aggregate under a fixed planning, with an optional short name
 * that the repository can look up through NomeCurtoExiste.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento
{
    public sealed class MicroPlanejamento(IdentidadeMicroPlanejamento identidade, IdentidadePlanejamento planejamento, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeMicroPlanejamento>(identidade, nome)
    {
        public IdentidadePlanejamento Planejamento { get; } = planejamento;

        /// <summary>
        /// Starts null, since the constructor does not take it; only AlterarNomeCurto sets it.
        /// </summary>
        public NomeCurtoEntidade NomeCurto { get; private set; }

        public DomainEventCollection AlterarNomeCurto(NomeCurtoEntidade novoNomeCurto) =>
            Alteracao.Aplicar(NomeCurto, novoNomeCurto, valor => NomeCurto = valor);
    }

    public interface RepositorioMicroPlanejamento : RepositorioNomeado<MicroPlanejamento, IdentidadeMicroPlanejamento>
    {
        Task<bool> NomeCurtoExiste(NomeCurtoEntidade nomeCurto, CancellationToken cancellationToken);
    }
}
