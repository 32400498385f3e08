/*
 * Commands for maintenance event types: register, with or without a chosen Identidade, rename,
 * remove, and query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao
{
    public record CadastrarTipoEventoManutencao(string Nome) : Command;

    public sealed record CadastrarTipoEventoManutencaoComIdentidade(int Identidade, string Nome)
        : CadastrarTipoEventoManutencao(Nome);

    public sealed record AlterarNomeTipoEventoManutencao(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoEventoManutencao(int Identidade) : Command;

    /// <summary>
    /// The answer for the given Identidade is a SomaReferenciasTipoEventoManutencao, fixed by the
    /// Query type argument.
    /// </summary>
    public sealed record ObterSomaReferenciasTipoEventoManutencao(int Identidade) : Query<SomaReferenciasTipoEventoManutencao>;
}
