/*
 * Commands and one query for an operational contract, keyed by the pair of service-order identity
 * and operation identity. Besides the name, dates and status that strategic and tactical contracts
 * share, this contract has its own MapaAplicacao string. That string arrives with registration and
 * the full update, and can also be changed alone through its own command.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Dados;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais
{
    /// <summary>
    /// Dates are nullable, so either can be left out at registration.
    /// </summary>
    public sealed record CadastrarContratoOperacional(
        int IdentidadeOrdemServico, int IdentidadeOperacao, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status, string MapaAplicacao)
        : Command;

    public sealed record AlterarContratoOperacional(
        int IdentidadeOrdemServico, int IdentidadeOperacao, string NovoNome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status, string MapaAplicacao)
        : Command;

    public sealed record AlterarNomeContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao, string NovoNome) : Command;

    public sealed record AlterarDatasContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao, DateTime? DataInicio, DateTime? DataFim) : Command;

    public sealed record AlterarStatusContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao, StatusContrato Status) : Command;

    /// <summary>
    /// Changes only the application map, leaving name, dates and status untouched.
    /// </summary>
    public sealed record AlterarMapaAplicacaoContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao, string NovoMapaAplicacao) : Command;

    public sealed record DescadastrarContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao) : Command;

    /// <summary>
    /// A Query that returns SomaReferenciasContratoOperacional instead of producing events.
    /// </summary>
    public sealed record ObterSomaReferenciasContratoOperacional(int IdentidadeOrdemServico, int IdentidadeOperacao) : Query<SomaReferenciasContratoOperacional>;
}
