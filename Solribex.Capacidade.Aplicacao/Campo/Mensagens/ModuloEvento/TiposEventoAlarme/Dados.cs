/*
 * Answer to ObterSomaReferenciasTipoEventoAlarme: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Dados
{
    public sealed record SomaReferenciasTipoEventoAlarme(int Total);
}
