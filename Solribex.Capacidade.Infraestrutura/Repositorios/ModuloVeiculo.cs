/*
 * Maps fleets, vehicles and devices to rows for the PostgreSQL base repository. Vehicle
 * measurements are typed quantities in the domain and plain nullable numbers in the row. Linha
 * takes each quantity's Value, and Agregado wraps each non-null number back in the unit type named
 * in the summary on LinhaVeiculo. Optional references to a work front or a vehicle checklist are
 * nullable integers in both directions.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.Power;
using Solribex.Mathematics.Model.Dimensions.Speed;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaFrota(int Identidade, string Nome, int? ChecklistVeiculo);

    /// <summary>A vehicle; its power in horsepower, its width in metres, its times in seconds and its speed in kilometres per hour.</summary>
    internal sealed record LinhaVeiculo(int Identidade, string Nome, int Empresa, int Frota, int? FrenteTrabalho, double? Potencia, double? Largura,
        double? IntervaloEnvioTelemetria, double? IntervaloRegistroTelemetria, double? TempoEntrarParada, double? TempoSairParada,
        double? VelocidadeMinimaParaEntrarParada);

    /// <summary>
    /// A device row. FrenteTrabalho is null when the device is not assigned to a work front.
    /// </summary>
    internal sealed record LinhaDispositivo(int Identidade, string Nome, int Empresa, int? FrenteTrabalho);

    internal sealed class RepositorioFrotaPostgres(BancoDados banco) : RepositorioPostgres<Frota, IdentidadeFrota, LinhaFrota>(banco, "frota"), RepositorioFrota
    {
        protected override LinhaFrota Linha(Frota frota) => new(frota.Identidade.Valor, frota.Nome.Valor, frota.ChecklistVeiculo?.Valor);

        /// <summary>
        /// A null checklist column gives a fleet with no vehicle checklist.
        /// </summary>
        protected override Frota Agregado(LinhaFrota linha) =>
            new(new(linha.Identidade), new(linha.Nome), linha.ChecklistVeiculo.HasValue ? new IdentidadeChecklistVeiculo(linha.ChecklistVeiculo.Value) : null);
    }

    internal sealed class RepositorioVeiculoPostgres(BancoDados banco)
        : RepositorioPostgres<Veiculo, IdentidadeVeiculo, LinhaVeiculo>(banco, "veiculo"), RepositorioVeiculo
    {
        /// <summary>
        /// Each optional quantity becomes its Value, or a null column when the quantity is absent.
        /// </summary>
        protected override LinhaVeiculo Linha(Veiculo veiculo) => new(veiculo.Identidade.Valor, veiculo.Nome.Valor, veiculo.Empresa.Valor,
            veiculo.Frota.Valor, veiculo.FrenteTrabalho?.Valor, veiculo.Potencia?.Value, veiculo.Largura?.Value, veiculo.IntervaloEnvioTelemetria?.Value,
            veiculo.IntervaloRegistroTelemetria?.Value, veiculo.TempoEntrarParada?.Value, veiculo.TempoSairParada?.Value,
            veiculo.VelocidadeMinimaParaEntrarParada?.Value);

        protected override Veiculo Agregado(LinhaVeiculo linha)
        {
            // Identity, name, company and fleet are required. Everything else is applied
            // afterwards through the aggregate's setters, grouped as the domain methods take them.
            var veiculo = new Veiculo(new(linha.Identidade), new(linha.Nome), new(linha.Empresa), new(linha.Frota));
            veiculo.AlterarFrenteTrabalho(linha.FrenteTrabalho.HasValue ? new IdentidadeFrenteTrabalho(linha.FrenteTrabalho.Value) : null);
            // Power and width go in one call, and either may be null on its own. For example, 150
            // in Potencia with a null Largura gives 150 hp and no width.
            veiculo.DefinirCaracteristicas(linha.Potencia.HasValue ? new Horsepower(linha.Potencia.Value) : null,
                linha.Largura.HasValue ? new Metre(linha.Largura.Value) : null);
            // Both telemetry intervals are read as seconds, so 30 in the column becomes a Second
            // of 30.
            veiculo.DefinirComportamentoTelemetria(Segundos(linha.IntervaloEnvioTelemetria), Segundos(linha.IntervaloRegistroTelemetria));
            // The two stop times and the minimum speed for entering a stop are set together in one
            // call.
            veiculo.DefinirComportamentoAtividade(Segundos(linha.TempoEntrarParada), Segundos(linha.TempoSairParada),
                linha.VelocidadeMinimaParaEntrarParada.HasValue ? new KilometrePerHour(linha.VelocidadeMinimaParaEntrarParada.Value) : null);
            return veiculo;
        }

        /// <summary>
        /// Shared by all four time columns: null stays null, and any other number becomes that many
        /// seconds.
        /// </summary>
        private static Second? Segundos(double? valor) => valor.HasValue ? new Second(valor.Value) : null;
    }

    internal sealed class RepositorioDispositivoPostgres(BancoDados banco)
        : RepositorioPostgres<Dispositivo, IdentidadeDispositivo, LinhaDispositivo>(banco, "dispositivo"), RepositorioDispositivo
    {
        protected override LinhaDispositivo Linha(Dispositivo dispositivo) =>
            new(dispositivo.Identidade.Valor, dispositivo.Nome.Valor, dispositivo.Empresa.Valor, dispositivo.FrenteTrabalho?.Valor);

        protected override Dispositivo Agregado(LinhaDispositivo linha)
        {
            // The work front is optional and is applied after construction, as it is for vehicles.
            var dispositivo = new Dispositivo(new(linha.Identidade), new(linha.Nome), new(linha.Empresa));
            dispositivo.AlterarFrenteTrabalho(linha.FrenteTrabalho.HasValue ? new IdentidadeFrenteTrabalho(linha.FrenteTrabalho.Value) : null);
            return dispositivo;
        }
    }
}
