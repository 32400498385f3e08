/*
 * Commands for missions, which have no single Identidade: every command names its mission by three
 * integers, IdentidadeOrdemServico, IdentidadeOperacao and IdentidadeTalhao. Registration and the
 * full change carry a name, optional start and end dates, a StatusMissao and a string
 * MapaAplicacao. The narrower changes carry one field or the date pair.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes
{
    /// <summary>
    /// Sealed and without an identity-carrying variant; the three keys are given directly.
    /// </summary>
    public sealed record CadastrarMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string Nome, DateTime? DataInicio,
        DateTime? DataFim, StatusMissao Status, string MapaAplicacao) : Command;

    public sealed record AlterarMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string NovoNome, DateTime? NovaDataInicio,
        DateTime? NovaDataFim, StatusMissao NovoStatus, string NovoMapaAplicacao) : Command;

    public sealed record AlterarNomeMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string NovoNome) : Command;

    public sealed record AlterarDatasMissao(
        int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, DateTime? NovaDataInicio, DateTime? NovaDataFim) : Command;

    public sealed record AlterarStatusMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, StatusMissao NovoStatus) : Command;

    public sealed record AlterarMapaAplicacaoMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao, string NovoMapaAplicacao)
        : Command;

    public sealed record DescadastrarMissao(int IdentidadeOrdemServico, int IdentidadeOperacao, int IdentidadeTalhao) : Command;
}
