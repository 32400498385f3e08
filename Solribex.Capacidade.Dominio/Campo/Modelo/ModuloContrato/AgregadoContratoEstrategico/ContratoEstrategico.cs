/*
 * Declares the strategic contract as a plain AgregadoContrato with no added state. Its repository
 * adds asynchronous Existe and NomeExiste queries, by identity and by name, and each takes a
 * cancellation token.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico
{
    public sealed class ContratoEstrategico(IdentidadeContratoEstrategico identidade, NomeEntidade nome, DateTime? dataInicio, DateTime? dataFim, bool estaAberto)
        : AgregadoContrato<IdentidadeContratoEstrategico>(identidade, nome, dataInicio, dataFim, estaAberto);

    public interface RepositorioContratoEstrategico : Repositorio<ContratoEstrategico, IdentidadeContratoEstrategico>
    {
        Task<bool> Existe(IdentidadeContratoEstrategico identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);
    }
}
