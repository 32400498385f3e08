/*
 * Provides two bases for event aggregates: one with a changeable unit of measure, and a subclass
 * that adds a default value. Alarm, expense, maintenance and sensor events use the second;
 * occupancy events use only the first.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento
{
    /// <summary>An event of an event type: a named measure in its unit.</summary>
    public abstract class AgregadoEvento<TIdentidade>(TIdentidade identidade, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoNomeado<TIdentidade>(identidade, nome)
    {
        public UnidadeMedida UnidadeMedida { get; private set; } = unidadeMedida;

        public DomainEventCollection AlterarUnidadeMedida(UnidadeMedida novaUnidadeMedida) =>
            Alteracao.Aplicar(UnidadeMedida, novaUnidadeMedida, valor => UnidadeMedida = valor);
    }

    public abstract class AgregadoEventoComValorPadrao<TIdentidade>(TIdentidade identidade, NomeEntidade nome, UnidadeMedida unidadeMedida)
        : AgregadoEvento<TIdentidade>(identidade, nome, unidadeMedida)
    {
        /// <summary>
        /// Not set by the constructor, so it holds its type's default until AlterarValorPadrao is
        /// called.
        /// </summary>
        public ValorPadrao ValorPadrao { get; private set; }

        public DomainEventCollection AlterarValorPadrao(ValorPadrao novoValorPadrao) =>
            Alteracao.Aplicar(ValorPadrao, novoValorPadrao, valor => ValorPadrao = valor);
    }
}
