/*
 * Command and Query records for Veiculo, with a Query answered with SomaReferenciasVeiculo. Each
 * narrow command carries the Identidade plus one group of values, while AlterarVeiculo carries
 * most of them together.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos
{
    public record CadastrarVeiculo(string Nome, int Empresa, int Frota) : Command;

    /// <summary>
    /// Adds Identidade ahead of the base values; a test for CadastrarVeiculo also matches it.
    /// </summary>
    public sealed record CadastrarVeiculoComIdentidade(int Identidade, string Nome, int Empresa, int Frota) : CadastrarVeiculo(Nome, Empresa, Frota);

    /// <summary>
    /// Derives directly from Command, not from CadastrarVeiculo, so a test for CadastrarVeiculo
    /// does not match it. Beyond the three base values it adds FrenteTrabalho and seven nullable
    /// doubles.
    /// </summary>
    public sealed record CadastrarVeiculoCompleto(string Nome, int Empresa, int Frota, int? FrenteTrabalho, double? Potencia, double? Largura,
        double? IntervaloEnvioTelemetria, double? IntervaloRegistroTelemetria, double? TempoEntrarParada, double? TempoSairParada,
        double? VelocidadeMinimaParaEntrarParada) : Command;

    /// <summary>
    /// Positional order differs from CadastrarVeiculoCompleto: FrenteTrabalho comes last, and there
    /// is no Empresa or Frota. Among these commands, only ReassociarEmpresaVeiculo and
    /// ReassociarFrotaVeiculo change those two.
    /// </summary>
    public sealed record AlterarVeiculo(int Identidade, string Nome, double? Potencia, double? Largura, double? IntervaloEnvioTelemetria,
        double? IntervaloRegistroTelemetria, double? TempoEntrarParada, double? TempoSairParada, double? VelocidadeMinimaParaEntrarParada,
        int? FrenteTrabalho) : Command;

    public sealed record AlterarNomeVeiculo(int Identidade, string NovoNome) : Command;

    public sealed record AlterarCaracteristicasVeiculo(int Identidade, double? NovaPotencia, double? NovaLargura) : Command;

    public sealed record AlterarComportamentoTelemetriaVeiculo(int Identidade, double? NovoIntervaloEnvioTelemetriaVeiculo,
        double? NovoIntervaloRegistroTelemetriaVeiculo) : Command;

    public sealed record AlterarComportamentoAtividadeVeiculo(int Identidade, double? NovoTempoEntrarParada, double? NovoTempoSairParada,
        double? NovaVelocidadeMinimaEntrarParada) : Command;

    public sealed record AlterarFrenteTrabalhoVeiculo(int Identidade, int? NovaFrenteTrabalho) : Command;

    public sealed record ReassociarEmpresaVeiculo(int Identidade, int NovaEmpresa) : Command;

    public sealed record ReassociarFrotaVeiculo(int Identidade, int NovaFrota) : Command;

    public sealed record DescadastrarVeiculo(int Identidade) : Command;

    public sealed record ObterSomaReferenciasVeiculo(int Identidade) : Query<SomaReferenciasVeiculo>;
}
