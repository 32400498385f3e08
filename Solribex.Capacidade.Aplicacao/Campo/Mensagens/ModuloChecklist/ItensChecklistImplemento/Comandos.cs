/*
 * Commands for an item that belongs to a ChecklistImplemento given by int. After creation, the
 * item can be renamed or removed, but no command here moves it to another checklist. A query
 * returns its reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento
{
    public record CadastrarItemChecklistImplemento(int ChecklistImplemento, string Nome) : Command;

    /// <summary>
    /// This is a subtype of CadastrarItemChecklistImplemento, so type tests on the base also match
    /// it.
    /// </summary>
    public sealed record CadastrarItemChecklistImplementoComIdentidade(int Identidade, int ChecklistImplemento, string Nome)
        : CadastrarItemChecklistImplemento(ChecklistImplemento, Nome);

    public sealed record AlterarNomeItemChecklistImplemento(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarItemChecklistImplemento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasItemChecklistImplemento(int Identidade) : Query<SomaReferenciasItemChecklistImplemento>;
}
