/*
 * Events that answer the tactical-contract commands, each keyed by the micro-planning identity and
 * the activity identity. Success events carry the new values. Refusals cover a duplicate name, a
 * missing contract, the NaoPermitidaDataFimMenorDataFim date rule and removal with subordinates.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos
{
    public sealed record ContratoTaticoCadastrado(
        int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : EventMessage;

    public sealed record NomeContratoTaticoJaExiste(string Nome) : EventMessage;

    public sealed record ContratoTaticoNaoEncontrado(int IdentidadeMicroPlanejamento, int IdentidadeAtividade) : EventMessage;

    public sealed record NomeContratoTaticoAlterado(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string NovoNome) : EventMessage;

    /// <summary>
    /// Dates are non-nullable here although the commands allow nulls.
    /// </summary>
    public sealed record NaoPermitidaDataFimMenorDataFimContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, DateTime DataInicio, DateTime DataFim)
        : EventMessage;

    public sealed record DatasContratoTaticoAlterado(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, DateTime? DataInicio, DateTime? DataFim) : EventMessage;

    /// <summary>
    /// Uses NovoStatus as its field name, matching its command.
    /// </summary>
    public sealed record StatusContratoTaticoAlterado(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, StatusContrato NovoStatus) : EventMessage;

    /// <summary>
    /// Reports only the key of the contract that could not be removed.
    /// </summary>
    public sealed record NaoPermitidoDescadastrarContratoTaticoComSubordinados(int IdentidadeMicroPlanejamento, int IdentidadeAtividade) : EventMessage;

    /// <summary>
    /// Repeats name, dates and status of the removed contract.
    /// </summary>
    public sealed record ContratoTaticoDescadastrado(
        int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : EventMessage;
}
