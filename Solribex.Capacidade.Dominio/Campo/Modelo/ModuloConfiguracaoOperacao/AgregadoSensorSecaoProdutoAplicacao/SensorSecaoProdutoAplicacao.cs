/*
 * Declares a sensor of an application-product section; its name and sensor number live in
 * AgregadoSensor. Its repository inherits RepositorioSensor, whose NomeExiste returns a
 * cancellable task of bool for a given name.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorSecaoProdutoAplicacao
{
    public sealed class SensorSecaoProdutoAplicacao(IdentidadeSensorSecaoProdutoAplicacao identidade, NomeEntidade nome, NumeroSensor numeroSensor)
        : AgregadoSensor<IdentidadeSensorSecaoProdutoAplicacao>(identidade, nome, numeroSensor);

    public interface RepositorioSensorSecaoProdutoAplicacao : RepositorioSensor<SensorSecaoProdutoAplicacao, IdentidadeSensorSecaoProdutoAplicacao>;
}
