/*
 * Commands and one query for a strategic contract, keyed by the pair of planning identity and
 * activity-type identity. Alongside the whole-record update there are narrower commands for the
 * name, the dates and the status alone. The reference-count query returns its total wrapped in
 * SomaReferenciasContratoEstrategico.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Dados;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos
{
    /// <summary>
    /// Both dates are nullable, so a contract can be registered with no start or no end.
    /// </summary>
    public sealed record CadastrarContratoEstrategico(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, string Nome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : Command;

    /// <summary>
    /// Replaces name, dates and status in one message, whereas the three commands below each touch
    /// one of them.
    /// </summary>
    public sealed record AlterarContratoEstrategico(
        int IdentidadePlanejamento, int IdentidadeTipoAtividade, string NovoNome, DateTime? DataInicio, DateTime? DataFim, StatusContrato Status) : Command;

    public sealed record AlterarNomeContratoEstrategico(int IdentidadePlanejamento, int IdentidadeTipoAtividade, string NovoNome) : Command;

    public sealed record AlterarDatasContratoEstrategico(int IdentidadePlanejamento, int IdentidadeTipoAtividade, DateTime? DataInicio, DateTime? DataFim) : Command;

    public sealed record AlterarStatusContratoEstrategico(int IdentidadePlanejamento, int IdentidadeTipoAtividade, StatusContrato Status) : Command;

    public sealed record DescadastrarContratoEstrategico(int IdentidadePlanejamento, int IdentidadeTipoAtividade) : Command;

    /// <summary>
    /// Declared as a Query, so it yields a result record instead of being answered by events.
    /// </summary>
    public sealed record ObterSomaReferenciasContratoEstrategico(int IdentidadePlanejamento, int IdentidadeTipoAtividade)
        : Query<SomaReferenciasContratoEstrategico>;
}
