/*
 * Result of the company reference-count query, holding only the total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Dados
{
    public sealed record SomaReferenciasEmpresa(int Total);
}
