/*
 * Declares an operation-configuration sensor whose name and number are kept and changed by
 * AgregadoSensor. Its repository adds nothing to RepositorioSensor, so the only query it offers
 * beyond the generic ones is NomeExiste.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorConfiguracaoOperacao
{
    public sealed class SensorConfiguracaoOperacao(IdentidadeSensorConfiguracaoOperacao identidade, NomeEntidade nome, NumeroSensor numeroSensor)
        : AgregadoSensor<IdentidadeSensorConfiguracaoOperacao>(identidade, nome, numeroSensor);

    public interface RepositorioSensorConfiguracaoOperacao : RepositorioSensor<SensorConfiguracaoOperacao, IdentidadeSensorConfiguracaoOperacao>;
}
