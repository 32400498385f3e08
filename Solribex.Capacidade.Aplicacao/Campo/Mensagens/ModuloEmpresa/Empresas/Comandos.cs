/*
 * Commands for registering, renaming and removing a company, plus a query for how many references
 * point at it.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas
{
    /// <summary>
    /// Left unsealed because CadastrarEmpresaComIdentidade derives from it, so a type test for this
    /// record also matches the identity-carrying variant.
    /// </summary>
    public record CadastrarEmpresa(string Nome) : Command;

    public sealed record CadastrarEmpresaComIdentidade(int Identidade, string Nome) : CadastrarEmpresa(Nome);

    /// <summary>
    /// Has the same shape as AlterarNomeEmpresa below.
    /// </summary>
    public sealed record AlterarEmpresa(int Identidade, string NovoNome) : Command;

    public sealed record AlterarNomeEmpresa(int Identidade, string NovoNome) : Command;

    public sealed record DescadastrarEmpresa(int Identidade) : Command;

    public sealed record ObterSomaReferenciasEmpresa(int Identidade) : Query<SomaReferenciasEmpresa>;
}
