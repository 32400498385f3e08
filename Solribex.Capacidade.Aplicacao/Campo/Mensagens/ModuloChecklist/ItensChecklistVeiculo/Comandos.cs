/*
 * Commands for an item that belongs to a ChecklistVeiculo given by int. After creation, the item
 * can be renamed or removed, but no command here moves it to another checklist. A query returns
 * its reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo
{
    public record CadastrarItemChecklistVeiculo(int ChecklistVeiculo, string Nome) : Command;

    /// <summary>
    /// This is a subtype of CadastrarItemChecklistVeiculo, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarItemChecklistVeiculoComIdentidade(int Identidade, int ChecklistVeiculo, string Nome)
        : CadastrarItemChecklistVeiculo(ChecklistVeiculo, Nome);

    public sealed record AlterarNomeItemChecklistVeiculo(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarItemChecklistVeiculo(int Identidade) : Command;

    public sealed record ObterSomaReferenciasItemChecklistVeiculo(int Identidade) : Query<SomaReferenciasItemChecklistVeiculo>;
}
