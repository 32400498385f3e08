/*
 * Declares the operational-contract recipe with no members of its own. Its controller number,
 * dosage and product total come from AgregadoReceitaContrato.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoReceitaContratoOperacional
{
    public sealed class ReceitaContratoOperacional(IdentidadeReceitaContratoOperacional identidade)
        : AgregadoReceitaContrato<IdentidadeReceitaContratoOperacional>(identidade);

    public interface RepositorioReceitaContratoOperacional : Repositorio<ReceitaContratoOperacional, IdentidadeReceitaContratoOperacional>;
}
