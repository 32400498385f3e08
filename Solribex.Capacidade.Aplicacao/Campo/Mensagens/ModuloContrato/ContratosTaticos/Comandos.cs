/*
 * Commands and one query for a tactical contract, keyed by the pair of micro-planning identity and
 * activity identity. A whole-record update sits beside narrower commands for the name, the dates
 * and the status. The reference-count query answers with SomaReferenciasContratoTatico.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Dados;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos
{
    /// <summary>
    /// Start and end dates are optional at registration.
    /// </summary>
    public sealed record CadastrarContratoTatico(
        int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : Command;

    public sealed record AlterarContratoTatico(
        int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string NovoNome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : Command;

    public sealed record AlterarNomeContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, string NovoNome) : Command;

    public sealed record AlterarDatasContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, DateTime? DataInicio, DateTime? DataFim) : Command;

    /// <summary>
    /// The status parameter is named NovoStatus here, whereas the strategic and operational status
    /// commands call it Status.
    /// </summary>
    public sealed record AlterarStatusContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade, StatusContrato NovoStatus) : Command;

    public sealed record DescadastrarContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade) : Command;

    /// <summary>
    /// A Query whose answer is a count record, not an event.
    /// </summary>
    public sealed record ObterSomaReferenciasContratoTatico(int IdentidadeMicroPlanejamento, int IdentidadeAtividade) : Query<SomaReferenciasContratoTatico>;
}
