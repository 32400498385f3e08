/*
 * Result record of ObterSomaReferenciasVeiculo, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Dados
{
    public sealed record SomaReferenciasVeiculo(int Total);
}
