/*
 * Commands that register, rename, renumber and unregister a sensor belonging to a
 * product-application section. Every command keys the sensor by the pair of section identity and
 * sensor-event identity, so both values must match an existing registration.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao
{
    public sealed record CadastrarSensorSecaoProdutoAplicacao(int IdentidadeSecaoProdutoAplicacao, int IdentidadeEventoSensor, string Nome, int NumeroSensor) : Command;

    public sealed record AlterarNomeSensorSecaoProdutoAplicacao(int IdentidadeSecaoProdutoAplicacao, int IdentidadeEventoSensor, string NovoNome) : Command;

    public sealed record AlterarNumeroSensorSecaoProdutoAplicacao(int IdentidadeSecaoProdutoAplicacao, int IdentidadeEventoSensor, int NovoNumeroSensor) : Command;

    public sealed record DescadastrarSensorSecaoProdutoAplicacao(int IdentidadeSecaoProdutoAplicacao, int IdentidadeEventoSensor) : Command;
}
