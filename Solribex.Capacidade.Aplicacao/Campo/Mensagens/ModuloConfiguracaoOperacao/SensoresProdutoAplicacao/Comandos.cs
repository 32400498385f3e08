/*
 * Commands that register, rename, renumber and unregister a sensor of a product application. Each
 * command addresses the sensor through the pair of product-application and sensor-event
 * identities, not through an identity of its own.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao
{
    public sealed record CadastrarSensorProdutoAplicacao(int IdentidadeProdutoAplicacao, int IdentidadeEventoSensor, string Nome, int NumeroSensor) : Command;

    public sealed record AlterarNomeSensorProdutoAplicacao(int IdentidadeProdutoAplicacao, int IdentidadeEventoSensor, string NovoNome) : Command;

    public sealed record AlterarNumeroSensorProdutoAplicacao(int IdentidadeProdutoAplicacao, int IdentidadeEventoSensor, int NovoNumeroSensor) : Command;

    public sealed record DescadastrarSensorProdutoAplicacao(int IdentidadeProdutoAplicacao, int IdentidadeEventoSensor) : Command;
}
