/*
 * Result of the tactical-contract reference-count query, holding only the total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Dados
{
    public sealed record SomaReferenciasContratoTatico(int Total);
}
