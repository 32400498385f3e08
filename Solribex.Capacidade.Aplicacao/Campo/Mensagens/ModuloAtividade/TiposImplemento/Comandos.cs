/*
 * Commands for a TipoImplemento that may point at a ChecklistImplemento by int. The link is int?,
 * so it can be left null at creation. ReassociarChecklistImplemento can later set it or pass null,
 * and a query returns the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento
{
    public record CadastrarTipoImplemento(string Nome, int? ChecklistImplemento) : Command;

    /// <summary>
    /// This is a subtype of CadastrarTipoImplemento, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarTipoImplementoComIdentidade(int Identidade, string Nome, int? ChecklistImplemento)
        : CadastrarTipoImplemento(Nome, ChecklistImplemento);

    public sealed record AlterarNomeTipoImplemento(int Identidade, string NovoNome) : Command;

    public sealed record ReassociarChecklistImplemento(int Identidade, int? NovoChecklistImplemento) : Command;

    public sealed record DescadastrarTipoImplemento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoImplemento(int Identidade) : Query<SomaReferenciasTipoImplemento>;
}
