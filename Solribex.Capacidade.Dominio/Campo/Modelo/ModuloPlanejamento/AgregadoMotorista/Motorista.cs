/*
 * Records that a person drives a vehicle, keyed by that pair, with a creation date fixed at
 * construction; the repository adds an existence check by identity.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMotorista
{
    public sealed class Motorista(IdentidadeMotorista identidade, DateTime dataCriacao) : Agregado<IdentidadeMotorista>(identidade)
    {
        public DateTime DataCriacao { get; } = dataCriacao;
    }

    public interface RepositorioMotorista : Repositorio<Motorista, IdentidadeMotorista>
    {
        Task<bool> Existe(IdentidadeMotorista identidade, CancellationToken cancellationToken);
    }
}
