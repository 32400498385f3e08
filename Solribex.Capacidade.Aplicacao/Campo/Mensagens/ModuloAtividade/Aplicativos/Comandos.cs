/*
 * Commands to create, rename and remove an Aplicativo keyed by an int Identidade, plus a query
 * whose answer is a SomaReferenciasAplicativo.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos
{
    public record CadastrarAplicativo(string Nome) : Command;

    /// <summary>
    /// This record derives from CadastrarAplicativo, so any type test or handler match on the base
    /// also catches this form, which carries an Identidade.
    /// </summary>
    public sealed record CadastrarAplicativoComIdentidade(int Identidade, string Nome) : CadastrarAplicativo(Nome);

    public sealed record AlterarNomeAplicativo(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarAplicativo(int Identidade) : Command;

    public sealed record ObterSomaReferenciasAplicativo(int Identidade) : Query<SomaReferenciasAplicativo>;
}
