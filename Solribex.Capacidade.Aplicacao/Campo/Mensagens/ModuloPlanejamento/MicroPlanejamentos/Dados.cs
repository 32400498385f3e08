/*
 * Result record of ObterSomaReferenciasMicroPlanejamento, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Dados
{
    public sealed record SomaReferenciasMicroPlanejamento(int Total);
}
