/*
 * Commands to create, rename and remove a TipoAtividade keyed by an int Identidade, plus a query
 * for its reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade
{
    public record CadastrarTipoAtividade(string Nome) : Command;

    /// <summary>
    /// This is a subtype of CadastrarTipoAtividade, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarTipoAtividadeComIdentidade(int Identidade, string Nome) : CadastrarTipoAtividade(Nome);

    public sealed record AlterarNomeTipoAtividade(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarTipoAtividade(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoAtividade(int Identidade) : Query<SomaReferenciasTipoAtividade>;
}
