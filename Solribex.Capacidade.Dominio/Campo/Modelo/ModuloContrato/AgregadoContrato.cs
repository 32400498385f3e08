/*
 * Holds the state shared by the contract aggregates: two optional dates and an open flag. Each is
 * changed by its own method, which passes the old value, the new value and a setter to
 * Alteracao.Aplicar and returns the event collection.
 */
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato
{
    /// <summary>A strategic, tactical or operational contract, or a mission: a name, its dates, and whether it is open.</summary>
    public abstract class AgregadoContrato<TIdentidade>(TIdentidade identidade, NomeEntidade nome, DateTime? dataInicio, DateTime? dataFim, bool estaAberto)
        : AgregadoNomeado<TIdentidade>(identidade, nome)
    {
        public DateTime? DataInicio { get; private set; } = dataInicio;

        public DateTime? DataFim { get; private set; } = dataFim;

        public bool EstaAberto { get; private set; } = estaAberto;

        public DomainEventCollection AlterarDataInicio(DateTime? novaData) => Alteracao.Aplicar(DataInicio, novaData, valor => DataInicio = valor);

        public DomainEventCollection AlterarDataFim(DateTime? novaData) => Alteracao.Aplicar(DataFim, novaData, valor => DataFim = valor);

        /// <summary>
        /// Abrir and Fechar take no argument; they hand Aplicar the fixed values true and false
        /// respectively.
        /// </summary>
        public DomainEventCollection Abrir() => Alteracao.Aplicar(EstaAberto, true, valor => EstaAberto = valor);

        public DomainEventCollection Fechar() => Alteracao.Aplicar(EstaAberto, false, valor => EstaAberto = valor);
    }
}
