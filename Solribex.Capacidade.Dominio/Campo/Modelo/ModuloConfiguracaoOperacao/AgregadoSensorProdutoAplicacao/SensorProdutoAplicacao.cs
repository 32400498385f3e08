/*
 * Declares an application-product sensor built entirely on AgregadoSensor for its name and number.
 * Its repository interface only inherits RepositorioSensor, including the NomeExiste query.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao
{
    public sealed class SensorProdutoAplicacao(IdentidadeSensorProdutoAplicacao identidade, NomeEntidade nome, NumeroSensor numeroSensor)
        : AgregadoSensor<IdentidadeSensorProdutoAplicacao>(identidade, nome, numeroSensor);

    public interface RepositorioSensorProdutoAplicacao : RepositorioSensor<SensorProdutoAplicacao, IdentidadeSensorProdutoAplicacao>;
}
