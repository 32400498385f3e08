/*
 * Links a work front to a micro-planning as an aggregate with nothing but its pair identity, so
 * two links are equal when both parts are.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoMicroPlanejamento
{
    public sealed class FrenteTrabalhoMicroPlanejamento(IdentidadeFrenteTrabalhoMicroPlanejamento identidade) : Agregado<IdentidadeFrenteTrabalhoMicroPlanejamento>(identidade);

    public interface RepositorioFrenteTrabalhoMicroPlanejamento : Repositorio<FrenteTrabalhoMicroPlanejamento, IdentidadeFrenteTrabalhoMicroPlanejamento>;
}
