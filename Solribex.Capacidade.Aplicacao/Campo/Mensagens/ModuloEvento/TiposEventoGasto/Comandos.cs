/*
 * Commands for expense event types: register, optionally with a fixed Identidade, rename, remove,
 * and query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto
{
    public record CadastrarTipoEventoGasto(string Nome) : Command;

    /// <summary>
    /// Inherits Nome from the base registration record, so it is accepted wherever that command is.
    /// </summary>
    public sealed record CadastrarTipoEventoGastoComIdentidade(int Identidade, string Nome)
        : CadastrarTipoEventoGasto(Nome);

    public sealed record AlterarNomeTipoEventoGasto(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoEventoGasto(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoEventoGasto(int Identidade) : Query<SomaReferenciasTipoEventoGasto>;
}
