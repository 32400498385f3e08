/*
 * Result of the operational-contract reference-count query, holding only the total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Dados
{
    public sealed record SomaReferenciasContratoOperacional(int Total);
}
