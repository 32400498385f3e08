/*
 * Command and Query records for Frota, whose values are a Nome and a nullable ChecklistVeiculo.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas
{
    public record CadastrarFrota(string Nome, int? ChecklistVeiculo) : Command;

    public sealed record CadastrarFrotaComIdentidade(int Identidade, string Nome, int? ChecklistVeiculo) : CadastrarFrota(Nome, ChecklistVeiculo);

    public sealed record AlterarNomeFrota(int Identidade, string NovoNome) : Command;

    /// <summary>
    /// NovoChecklistVeiculo is int?, so null can be sent as the new value.
    /// </summary>
    public sealed record ReassociarChecklistVeiculo(int Identidade, int? NovoChecklistVeiculo) : Command;

    public sealed record DescadastrarFrota(int Identidade) : Command;

    public sealed record ObterSomaReferenciasFrota(int Identidade) : Query<SomaReferenciasFrota>;
}
