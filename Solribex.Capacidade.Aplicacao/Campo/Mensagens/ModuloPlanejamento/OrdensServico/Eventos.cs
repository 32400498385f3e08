/*
 * EventMessage records for OrdemServico, each carrying only the values that identify its outcome;
 * the duplicate-name records carry the clashing text, not an Identidade.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos
{
    /// <summary>
    /// Carries a DataCriacao that no OrdemServico command carries.
    /// </summary>
    public sealed record OrdemServicoCadastrada(int Identidade, int IdentidadeMicroPlanejamento, string Nome, string NomeCurto, DateTime DataCriacao)
        : EventMessage;

    /// <summary>
    /// Unlike IdentidadeMicroPlanejamentoJaExiste, it carries no parent identity.
    /// </summary>
    public sealed record IdentidadeOrdemServicoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeOrdemServicoJaExiste(string Nome) : EventMessage;

    public sealed record NomeCurtoOrdemServicoJaExiste(string NomeCurto) : EventMessage;

    public sealed record OrdemServicoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeOrdemServicoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NomeCurtoOrdemServicoAlterado(int Identidade, string NovoNomeCurto) : EventMessage;

    public sealed record NaoPermitidoDescadastrarOrdemServicoComSubordinados(int Identidade) : EventMessage;

    public sealed record OrdemServicoDescadastrada(int Identidade) : EventMessage;
}
