/*
 * Defines identities for operation configurations, application products, their sections,
 * controllers and controller sections, plus pairs that attach a sensor event to each of them.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao
{
    public sealed record IdentidadeConfiguracaoOperacao(int Valor);

    public sealed record IdentidadeProdutoAplicacao(int Valor);

    public sealed record IdentidadeSecaoProdutoAplicacao(int Valor);

    public sealed record IdentidadeControlador(int Valor);

    public sealed record IdentidadeSecaoControlador(int Valor);

    /// <summary>
    /// Each sensor identity is its owner plus the sensor event, so one sensor event under two
    /// owners gives two distinct keys.
    /// </summary>
    public sealed record IdentidadeSensorConfiguracaoOperacao(IdentidadeConfiguracaoOperacao ConfiguracaoOperacao, IdentidadeEventoSensor EventoSensor);

    public sealed record IdentidadeSensorProdutoAplicacao(IdentidadeProdutoAplicacao ProdutoAplicacao, IdentidadeEventoSensor EventoSensor);

    public sealed record IdentidadeSensorSecaoProdutoAplicacao(IdentidadeSecaoProdutoAplicacao SecaoProdutoAplicacao, IdentidadeEventoSensor EventoSensor);

    public sealed record IdentidadeSensorControlador(IdentidadeControlador Controlador, IdentidadeEventoSensor EventoSensor);
}
