/*
 * Result record of ObterSomaReferenciasPlanejamento, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Dados
{
    public sealed record SomaReferenciasPlanejamento(int Total);
}
