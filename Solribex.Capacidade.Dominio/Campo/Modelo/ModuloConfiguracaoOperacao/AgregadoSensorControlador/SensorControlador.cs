/*
 * Declares a controller sensor that takes its name and sensor number from AgregadoSensor. Its
 * repository inherits RepositorioSensor's name-existence check without adding members.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorControlador
{
    public sealed class SensorControlador(IdentidadeSensorControlador identidade, NomeEntidade nome, NumeroSensor numeroSensor)
        : AgregadoSensor<IdentidadeSensorControlador>(identidade, nome, numeroSensor);

    public interface RepositorioSensorControlador : RepositorioSensor<SensorControlador, IdentidadeSensorControlador>;
}
