/*
 * Command and Query records for Planejamento, which has a Nome only and no short name.
 * CadastrarPlanejamentoComIdentidade passes Nome to CadastrarPlanejamento and adds Identidade, so
 * a test for the base command also matches it.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos
{
    public record CadastrarPlanejamento(string Nome) : Command;

    public sealed record CadastrarPlanejamentoComIdentidade(int Identidade, string Nome) : CadastrarPlanejamento(Nome);

    public sealed record AlterarNomePlanejamento(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarPlanejamento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasPlanejamento(int Identidade) : Query<SomaReferenciasPlanejamento>;
}
