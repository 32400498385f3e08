/*
 * Commands to create, rename and remove a ChecklistVeiculo keyed by an int Identidade, plus a
 * query for its reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo
{
    public record CadastrarChecklistVeiculo(string Nome) : Command;

    /// <summary>
    /// This is a subtype of CadastrarChecklistVeiculo, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarChecklistVeiculoComIdentidade(int Identidade, string Nome) : CadastrarChecklistVeiculo(Nome);

    public sealed record AlterarNomeChecklistVeiculo(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarChecklistVeiculo(int Identidade) : Command;

    public sealed record ObterSomaReferenciasChecklistVeiculo(int Identidade) : Query<SomaReferenciasChecklistVeiculo>;
}
