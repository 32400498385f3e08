/*
 * Result record of ObterSomaReferenciasMotorista, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Dados
{
    public sealed record SomaReferenciasMotorista(int Total);
}
