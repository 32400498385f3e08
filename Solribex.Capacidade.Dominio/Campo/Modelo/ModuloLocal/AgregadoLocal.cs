/*
 * Adds an optional area and a contour to a named aggregate; both start null because the
 * constructor takes only identity and name, and each changes only through its Alterar method via
 * Alteracao.Aplicar.
 */
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Area;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal
{
    /// <summary>A farm, block or field: a named place with an area and a contour.</summary>
    public abstract class AgregadoLocal<TIdentidade>(TIdentidade identidade, NomeEntidade nome) : AgregadoNomeado<TIdentidade>(identidade, nome)
    {
        public Hectare? Area { get; private set; }

        public Geometria Contorno { get; private set; }

        public DomainEventCollection AlterarArea(Hectare? novaArea) => Alteracao.Aplicar(Area, novaArea, valor => Area = valor);

        public DomainEventCollection AlterarContorno(Geometria novoContorno) => Alteracao.Aplicar(Contorno, novoContorno, valor => Contorno = valor);
    }
}
