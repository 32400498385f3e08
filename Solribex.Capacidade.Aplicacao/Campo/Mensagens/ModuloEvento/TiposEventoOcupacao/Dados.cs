/*
 * Answer to ObterSomaReferenciasTipoEventoOcupacao: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Dados
{
    public sealed record SomaReferenciasTipoEventoOcupacao(int Total);
}
