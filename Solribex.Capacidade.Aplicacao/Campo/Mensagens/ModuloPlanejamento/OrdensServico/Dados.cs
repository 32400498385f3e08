/*
 * Result record of ObterSomaReferenciasOrdemServico, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Dados
{
    public sealed record SomaReferenciasOrdemServico(int Total);
}
