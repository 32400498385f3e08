/*
 * Events that answer the operational-contract commands, each keyed by the service-order identity
 * and the operation identity. Success events report the changed values, including a separate event
 * for the application map. Refusals cover a duplicate name, a missing contract, the
 * NaoPermitidaDataFimMenorDataFim date rule and removal with subordinates.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos
{
    /// <summary>
    /// MapaAplicacao is typed object here and in the removal event, while the command and the
    /// map-change event use string.
    /// </summary>
    public sealed record ContratoOperacionalCadastrado(
        int IdentidadeOrdemServico, int IdentidadeOperacao, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status, object MapaAplicacao)
        : EventMessage;

    public sealed record NomeContratoOperacionalJaExiste(string Nome) : EventMessage;

    public sealed record ContratoOperacionalNaoEncontrado(int IdentidadeOrdemServico, int IdentidadeOperacao) : EventMessage;

    public sealed record NomeContratoOperacionalAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, string NovoNome) : EventMessage;

    /// <summary>
    /// Both dates are non-nullable here even though the commands accept null dates.
    /// </summary>
    public sealed record NaoPermitidaDataFimMenorDataFimContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao, DateTime DataInicio, DateTime DataFim)
        : EventMessage;

    public sealed record DatasContratoOperacionalAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, DateTime? DataInicio, DateTime? DataFim) : EventMessage;

    public sealed record StatusContratoOperacionalAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, StatusContrato Status) : EventMessage;

    public sealed record MapaAplicacaoContratoOperacionalAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, string NovoMapaAplicacao) : EventMessage;

    /// <summary>
    /// Carries only the key, unlike the strategic counterpart, which repeats the whole contract.
    /// </summary>
    public sealed record NaoPermitidoDescadastrarContratoOperacionalComSubordinados(int IdentidadeOrdemServico, int IdentidadeOperacao) : EventMessage;

    /// <summary>
    /// Repeats the full contract state, including the map, so subscribers see what was removed.
    /// </summary>
    public sealed record ContratoOperacionalDescadastrado(
        int IdentidadeOrdemServico, int IdentidadeOperacao, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status, object MapaAplicacao)
        : EventMessage;
}
