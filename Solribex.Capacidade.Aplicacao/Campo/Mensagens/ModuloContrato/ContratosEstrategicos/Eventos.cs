/*
 * Events raised in reply to the strategic-contract commands, each keyed by the planning identity
 * and the activity-type identity. Successful changes report the new values. Refusals cover a
 * duplicate name, a missing contract, the NaoPermitidaDataFimMenorDataFim date rule and removal
 * with subordinates.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos
{
    public sealed record ContratoEstrategicoCadastrado(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : EventMessage;

    public sealed record NomeContratoEstrategicoJaExiste(string Nome) : EventMessage;

    public sealed record ContratoEstrategicoNaoEncontrado(int IdentidadePlanejamento, int IdentidadeTipoAtividade) : EventMessage;

    public sealed record NomeContratoEstrategicoAlterado(int IdentidadePlanejamento, int IdentidadeTipoAtividade, string NovoNome) : EventMessage;

    /// <summary>
    /// Unlike the command, both dates here are non-nullable, so this refusal can only be built when
    /// both dates are present.
    /// </summary>
    public sealed record NaoPermitidaDataFimMenorDataFimContratoEntrategico(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, DateTime DataInicio, DateTime DataFim) : EventMessage;

    public sealed record DatasContratoEstrategicoAlterado(int IdentidadePlanejamento, int IdentidadeTipoAtividade, DateTime? DataInicio, DateTime? DataFim)
        : EventMessage;

    public sealed record StatusContratoEstrategicoAlterado(int IdentidadePlanejamento, int IdentidadeTipoAtividade, StatusContrato Status) : EventMessage;

    /// <summary>
    /// Carries the same full set of fields as the successful removal event below, not just the key.
    /// </summary>
    public sealed record NaoPermitidoDescadastrarContratoEstrategicoComSubordinados(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : EventMessage;

    public sealed record ContratoEstrategicoDescadastrado(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : EventMessage;
}
