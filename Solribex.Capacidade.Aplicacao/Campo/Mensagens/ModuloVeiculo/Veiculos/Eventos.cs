/*
 * EventMessage records for Veiculo. Each change record mirrors the fields of its narrow command,
 * with the same names, order and nullability.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos
{
    /// <summary>
    /// Carries only Identidade, Nome, Empresa and Frota; none of the optional values of
    /// CadastrarVeiculoCompleto appear in it.
    /// </summary>
    public sealed record VeiculoCadastrado(int Identidade, string Nome, int Empresa, int Frota) : EventMessage;

    public sealed record IdentidadeVeiculoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeVeiculoJaExiste(string Nome) : EventMessage;

    public sealed record VeiculoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeVeiculoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record CaracteristicasVeiculoAlterado(int Identidade, double? NovaPotencia, double? NovaLargura) : EventMessage;

    public sealed record ComportamentoTelemetriaVeiculoAlterado(int Identidade, double? NovoIntervaloEnvioTelemetriaVeiculo,
        double? NovoIntervaloRegistroTelemetriaVeiculo) : EventMessage;

    /// <summary>
    /// Three values in the same order as AlterarComportamentoAtividadeVeiculo.
    /// NovaVelocidadeMinimaEntrarParada keeps that command's naming, not the
    /// VelocidadeMinimaParaEntrarParada of AlterarVeiculo, so the two are not matched by name.
    /// </summary>
    public sealed record ComportamentoAtividadeVeiculoAlterado(int Identidade, double? NovoTempoEntrarParada, double? NovoTempoSairParada,
        double? NovaVelocidadeMinimaEntrarParada) : EventMessage;

    public sealed record FrenteTrabalhoVeiculoAlterada(int Identidade, int? NovaFrenteTrabalho) : EventMessage;

    public sealed record EmpresaVeiculoReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    public sealed record FrotaVeiculoReassociada(int Identidade, int NovaFrota) : EventMessage;

    public sealed record NaoPermitidoDescadastrarVeiculoComSubordinados(int Identidade) : EventMessage;

    public sealed record VeiculoDescadastrado(int Identidade) : EventMessage;
}
