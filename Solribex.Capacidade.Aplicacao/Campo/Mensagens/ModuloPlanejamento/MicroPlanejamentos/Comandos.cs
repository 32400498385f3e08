/*
 * Command and Query message records for MicroPlanejamento, built on the
 * Solribex.Domain.Application.Messaging base types; the Query is typed to be answered with
 * SomaReferenciasMicroPlanejamento.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos
{
    public record CadastrarMicroPlanejamento(int IdentidadePlanejamento, string Nome, string NomeCurto) : Command;

    /// <summary>
    /// Passes IdentidadePlanejamento, Nome and NomeCurto to the base record and adds Identidade. A
    /// test for CadastrarMicroPlanejamento also matches it, yet record equality never equates it
    /// with a base instance holding the same values.
    /// </summary>
    public sealed record CadastrarMicroPlanejamentoComIdentidade(int Identidade, int IdentidadePlanejamento, string Nome, string NomeCurto)
        : CadastrarMicroPlanejamento(IdentidadePlanejamento, Nome, NomeCurto);

    public sealed record AlterarMicroPlanejamento(int Identidade, string NovoNome, string NovoNomeCurto) : Command;

    public sealed record AlterarNomeMicroPlanejamento(int Identidade, string NovoNome) : Command;

    public sealed record AlterarNomeCurtoMicroPlanejamento(int Identidade, string NovoNomeCurto) : Command;

    public sealed record DescadastrarMicroPlanejamento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasMicroPlanejamento(int Identidade) : Query<SomaReferenciasMicroPlanejamento>;
}
