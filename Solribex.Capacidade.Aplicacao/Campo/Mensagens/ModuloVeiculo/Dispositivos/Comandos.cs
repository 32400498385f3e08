/*
 * Command and Query records for Dispositivo, whose values are a Nome, an Empresa and a nullable
 * FrenteTrabalho.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos
{
    public record CadastrarDispositivo(string Nome, int Empresa, int? FrenteTrabalho) : Command;

    /// <summary>
    /// Adds Identidade ahead of the base values; a test for CadastrarDispositivo also matches it.
    /// </summary>
    public sealed record CadastrarDispositivoComIdentidade(int Identidade, string Nome, int Empresa, int? FrenteTrabalho)
        : CadastrarDispositivo(Nome, Empresa, FrenteTrabalho);

    /// <summary>
    /// Sets all three values in one command, while the next three commands each carry one. Only
    /// FrenteTrabalho is int?; Empresa is a plain int and cannot be null.
    /// </summary>
    public sealed record AlterarDispositivo(int Identidade, string NovoNome, int NovaEmpresa, int? NovaFrenteTrabalho) : Command;

    public sealed record AlterarNomeDispositivo(int Identidade, string NovoNome) : Command;

    public sealed record ReassociarEmpresaDispositivo(int Identidade, int NovaEmpresa) : Command;

    public sealed record AlterarFrenteTrabalhoDispositivo(int Identidade, int? NovaFrenteTrabalho) : Command;

    public sealed record DescadastrarDispositivo(int Identidade) : Command;

    public sealed record ObterSomaReferenciasDispositivo(int Identidade) : Query<SomaReferenciasDispositivo>;
}
