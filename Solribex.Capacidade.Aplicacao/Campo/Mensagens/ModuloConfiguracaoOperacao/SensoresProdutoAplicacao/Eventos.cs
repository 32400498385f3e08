/*
 * Events that answer the product-application sensor commands. Success events echo the
 * product-application and sensor-event pair plus the new value. The duplicate-name and not-found
 * events report the reason a command was refused.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao.Eventos
{
    public sealed record SensorProdutoAplicacaoCadastrado(int ProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;

    /// <summary>
    /// Reports only the conflicting name, without any key.
    /// </summary>
    public sealed record NomeSensorProdutoAplicacaoJaExiste(string Nome) : EventMessage;

    public sealed record SensorProdutoAplicacaoNaoEncontrado(int ProdutoAplicacao, int EventoSensor) : EventMessage;

    public sealed record NomeSensorProdutoAplicacaoAlterado(int ProdutoAplicacao, int EventoSensor, string NovoNome) : EventMessage;

    public sealed record NumeroSensorProdutoAplicacaoAlterado(int ProdutoAplicacao, int EventoSensor, int NovoNumeroSensor) : EventMessage;

    /// <summary>
    /// Includes the name and number of the removed sensor.
    /// </summary>
    public sealed record SensorProdutoAplicacaoDescadastrado(int ProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;
}
