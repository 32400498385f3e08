/*
 * Command and Query records for OrdemServico. Each Command names its target by Identidade, except
 * the creation records, which name the parent IdentidadeMicroPlanejamento.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico
{
    public record CadastrarOrdemServico(int IdentidadeMicroPlanejamento, string Nome, string NomeCurto) : Command;

    /// <summary>
    /// Adds Identidade to the three base values; any test for CadastrarOrdemServico also matches
    /// this derived record.
    /// </summary>
    public sealed record CadastrarOrdemServicoComIdentidade(int Identidade, int IdentidadeMicroPlanejamento, string Nome, string NomeCurto)
        : CadastrarOrdemServico(IdentidadeMicroPlanejamento, Nome, NomeCurto);

    public sealed record AlterarOrdemServico(int Identidade, string NovoNome, string NovoNomeCurto) : Command;

    public sealed record AlterarNomeOrdemServico(int Identidade, string NovoNome) : Command;

    public sealed record AlterarNomeCurtoOrdemServico(int Identidade, string NovoNomeCurto) : Command;

    public sealed record DescadastrarOrdemServico(int Identidade) : Command;

    public sealed record ObterSomaReferenciasOrdemServico(int Identidade) : Query<SomaReferenciasOrdemServico>;
}
