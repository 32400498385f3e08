/*
 * Answer to ObterSomaReferenciasTipoEventoSensor: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoSensor.Dados
{
    public sealed record SomaReferenciasTipoEventoSensor(int Total);
}
