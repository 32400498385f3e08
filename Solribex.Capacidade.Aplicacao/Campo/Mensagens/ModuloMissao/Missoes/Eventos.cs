/*
 * Event records for missions, keyed by IdentidadeOrdemServico, IdentidadeOperacao and
 * IdentidadeTalhao rather than by one Identidade. They cover registration, changes of name, dates,
 * status and application map, removal, a duplicate name, a missing mission, and a rejected date
 * pair.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos
{
    public sealed record MissaoCadastrada(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string Nome, DateTime? DataInicio,
        DateTime? DataFim, StatusMissao Status, string MapaAplicacao) : EventMessage;

    /// <summary>
    /// Only the name is carried, without the mission keys.
    /// </summary>
    public sealed record NomeMissaoJaExiste(string Nome) : EventMessage;

    public sealed record MissaoNaoEncontrada(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao) : EventMessage;

    public sealed record NomeMissaoAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string NovoNome) : EventMessage;

    /// <summary>
    /// Carries both proposed dates, each nullable, alongside the three mission keys.
    /// </summary>
    public sealed record NaoPermitidaDataFimMenorDataFimMissao(
        int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, DateTime? NovaDataInicio, DateTime? NovaDataFim) : EventMessage;

    public sealed record DatasMissaoAlteradas(
        int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, DateTime? NovaDataInicio, DateTime? NovaDataFim) : EventMessage;

    public sealed record StatusMissaoAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, StatusMissao NovoStatus) : EventMessage;

    public sealed record MapaAplicacaoMissaoAlterado(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string NovoMapaAplicacao)
        : EventMessage;

    /// <summary>
    /// Carries the full set of mission fields in the same shape as MissaoCadastrada, not only the
    /// keys.
    /// </summary>
    public sealed record MissaoDescadastrada(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string Nome, DateTime? DataInicio,
        DateTime? DataFim, StatusMissao Status, string MapaAplicacao) : EventMessage;
}
