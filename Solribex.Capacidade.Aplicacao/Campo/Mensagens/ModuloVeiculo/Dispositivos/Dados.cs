/*
 * Result record of ObterSomaReferenciasDispositivo, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Dados
{
    public sealed record SomaReferenciasDispositivo(int Total);
}
