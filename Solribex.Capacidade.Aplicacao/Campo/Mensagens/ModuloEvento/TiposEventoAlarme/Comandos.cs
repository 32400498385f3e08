/*
 * Commands for alarm event types: register, optionally with a fixed Identidade, rename, remove,
 * and a query whose answer is a SomaReferenciasTipoEventoAlarme.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme
{
    public record CadastrarTipoEventoAlarme(string Nome) : Command;

    public sealed record CadastrarTipoEventoAlarmeComIdentidade(int Identidade, string Nome)
        : CadastrarTipoEventoAlarme(Nome);

    public sealed record AlterarNomeTipoEventoAlarme(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoEventoAlarme(int Identidade) : Command;

    /// <summary>
    /// Typed as a Query of the result record, so the answer type is fixed at compile time.
    /// </summary>
    public sealed record ObterSomaReferenciasTipoEventoAlarme(int Identidade) : Query<SomaReferenciasTipoEventoAlarme>;
}
