/*
 * Models a vehicle as a named aggregate bound to a company and a fleet, with an optional work
 * front, physical characteristics, telemetry timing and stop-detection settings. Related settings
 * are grouped: each Definir method passes its properties to Alteracao.Aplicar as one tuple, so
 * they change together in a single call.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Power;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo
{
    public sealed class Veiculo(IdentidadeVeiculo identidade, NomeEntidade nome, IdentidadeEmpresa empresa, IdentidadeFrota frota)
        : AgregadoNomeado<IdentidadeVeiculo>(identidade, nome)
    {
        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        public IdentidadeFrota Frota { get; private set; } = frota;

        /// <summary>
        /// Null until set, like every optional setting below; the constructor takes only company
        /// and fleet.
        /// </summary>
        public IdentidadeFrenteTrabalho FrenteTrabalho { get; private set; }

        public Horsepower? Potencia { get; private set; }

        public Metre? Largura { get; private set; }

        public Second? IntervaloEnvioTelemetria { get; private set; }

        public Second? IntervaloRegistroTelemetria { get; private set; }

        public Second? TempoEntrarParada { get; private set; }

        public Second? TempoSairParada { get; private set; }

        public KilometrePerHour? VelocidadeMinimaParaEntrarParada { get; private set; }

        public DomainEventCollection ReassociarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);

        public DomainEventCollection ReassociarFrota(IdentidadeFrota novaFrota) => Alteracao.Aplicar(Frota, novaFrota, valor => Frota = valor);

        public DomainEventCollection AlterarFrenteTrabalho(IdentidadeFrenteTrabalho novaFrenteTrabalho) =>
            Alteracao.Aplicar(FrenteTrabalho, novaFrenteTrabalho, valor => FrenteTrabalho = valor);

        /// <summary>
        /// Power and width travel to Aplicar as one tuple; when the setter runs it deconstructs
        /// into both properties, so a null argument clears that property. Example:
        /// DefinirCaracteristicas(null, width) sets Potencia to null along with the new width.
        /// </summary>
        public DomainEventCollection DefinirCaracteristicas(Horsepower? potencia, Metre? largura) =>
            Alteracao.Aplicar((Potencia, Largura), (potencia, largura), valor => (Potencia, Largura) = valor);

        /// <summary>
        /// Same tuple pattern for the two telemetry intervals: both are always supplied, so
        /// changing one means passing the current value of the other.
        /// </summary>
        public DomainEventCollection DefinirComportamentoTelemetria(Second? intervaloEnvio, Second? intervaloRegistro) =>
            Alteracao.Aplicar((IntervaloEnvioTelemetria, IntervaloRegistroTelemetria), (intervaloEnvio, intervaloRegistro),
                valor => (IntervaloEnvioTelemetria, IntervaloRegistroTelemetria) = valor);

        /// <summary>
        /// Groups entry time, exit time and minimum speed into one three-field tuple handed to
        /// Aplicar; the setter writes all three at once, nulls included.
        /// </summary>
        public DomainEventCollection DefinirComportamentoAtividade(Second? tempoEntrarParada, Second? tempoSairParada,
            KilometrePerHour? velocidadeMinimaParaEntrarParada) =>
            Alteracao.Aplicar((TempoEntrarParada, TempoSairParada, VelocidadeMinimaParaEntrarParada),
                (tempoEntrarParada, tempoSairParada, velocidadeMinimaParaEntrarParada),
                valor => (TempoEntrarParada, TempoSairParada, VelocidadeMinimaParaEntrarParada) = valor);
    }

    public interface RepositorioVeiculo : RepositorioNomeado<Veiculo, IdentidadeVeiculo>;
}
