/*
 * Answer to ObterSomaReferenciasTipoEventoManutencao: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Dados
{
    public sealed record SomaReferenciasTipoEventoManutencao(int Total);
}
