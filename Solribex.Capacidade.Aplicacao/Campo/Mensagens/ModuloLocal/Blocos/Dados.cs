/*
 * Answer to ObterSomaReferenciasBloco: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Dados
{
    public sealed record SomaReferenciasBloco(int Total);
}
