/*
 * Answer to ObterSomaReferenciasTipoEventoGasto: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Dados
{
    public sealed record SomaReferenciasTipoEventoGasto(int Total);
}
