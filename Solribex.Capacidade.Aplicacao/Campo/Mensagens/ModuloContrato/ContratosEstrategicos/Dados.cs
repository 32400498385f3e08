/*
 * Result of the strategic-contract reference-count query, holding only the total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Dados
{
    public sealed record SomaReferenciasContratoEstrategico(int Total);
}
