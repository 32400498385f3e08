/*
 * Models a named implement that belongs to one implement type and one company, with an optional
 * width and manoeuvre time. Every mutator hands the current value, the new value and a setter to
 * Alteracao.Aplicar and returns the event collection it gives back.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento
{
    public sealed class Implemento(IdentidadeImplemento identidade, IdentidadeTipoImplemento tipoImplemento, NomeEntidade nome, IdentidadeEmpresa empresa)
        : AgregadoNomeado<IdentidadeImplemento>(identidade, nome)
    {
        /// <summary>
        /// Set only by the constructor; no method here changes which type the implement belongs to.
        /// </summary>
        public IdentidadeTipoImplemento TipoImplemento { get; } = tipoImplemento;

        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        /// <summary>
        /// Width and manoeuvre time have no initializer, so both start null until their setters
        /// run. Passing null to either setter puts the value back to null.
        /// </summary>
        public Metre? Largura { get; private set; }

        public Second? TempoManobra { get; private set; }

        public DomainEventCollection AlterarLargura(Metre? novaLargura) => Alteracao.Aplicar(Largura, novaLargura, valor => Largura = valor);

        public DomainEventCollection AlterarTempoManobra(Second? novoTempoManobra) =>
            Alteracao.Aplicar(TempoManobra, novoTempoManobra, valor => TempoManobra = valor);

        public DomainEventCollection ReassociarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);
    }

    public interface RepositorioImplemento : RepositorioNomeado<Implemento, IdentidadeImplemento>;
}
