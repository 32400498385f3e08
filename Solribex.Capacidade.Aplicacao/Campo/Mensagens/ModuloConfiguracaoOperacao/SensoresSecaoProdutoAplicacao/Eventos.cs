/*
 * Events that answer the section-sensor commands. Success events echo the section and sensor-event
 * pair plus the changed value. The duplicate-name and not-found events tell the sender why its
 * command was refused.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao.Eventos
{
    public sealed record SensorSecaoProdutoAplicacaoCadastrado(int SecaoProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;

    /// <summary>
    /// Holds only the name that clashed, not the section or sensor identities.
    /// </summary>
    public sealed record NomeSensorSecaoProdutoAplicacaoJaExiste(string Nome) : EventMessage;

    public sealed record SensorSecaoProdutoAplicacaoNaoEncontrado(int SecaoProdutoAplicacao, int EventoSensor) : EventMessage;

    public sealed record NomeSensorSecaoProdutoAplicacaoAlterado(int SecaoProdutoAplicacao, int EventoSensor, string NovoNome) : EventMessage;

    public sealed record NumeroSensorSecaoProdutoAplicacaoAlterado(int SecaoProdutoAplicacao, int EventoSensor, int NovoNumeroSensor) : EventMessage;

    /// <summary>
    /// Keeps the removed sensor's name and number, so consumers need no prior state.
    /// </summary>
    public sealed record SensorSecaoProdutoAplicacaoDescadastrado(int SecaoProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor) : EventMessage;
}
