/*
 * Declares the tactical contract with no state beyond AgregadoContrato. Its repository declares
 * the cancellable Existe by identity and NomeExiste by name directly, without the separate read
 * interface the operational contract uses.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico
{
    public sealed class ContratoTatico(IdentidadeContratoTatico identidade, NomeEntidade nome, DateTime? dataInicio, DateTime? dataFim, bool estaAberto)
        : AgregadoContrato<IdentidadeContratoTatico>(identidade, nome, dataInicio, dataFim, estaAberto);

    public interface RepositorioContratoTatico : Repositorio<ContratoTatico, IdentidadeContratoTatico>
    {
        Task<bool> Existe(IdentidadeContratoTatico identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);
    }
}
