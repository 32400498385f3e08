/*
 * Commands to create, rename and remove a ChecklistImplemento keyed by an int Identidade, plus a
 * query for its reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento
{
    public record CadastrarChecklistImplemento(string Nome) : Command;

    /// <summary>
    /// This is a subtype of CadastrarChecklistImplemento, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarChecklistImplementoComIdentidade(int Identidade, string Nome) : CadastrarChecklistImplemento(Nome);

    public sealed record AlterarNomeChecklistImplemento(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarChecklistImplemento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasChecklistImplemento(int Identidade) : Query<SomaReferenciasChecklistImplemento>;
}
