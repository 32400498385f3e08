/*
 * Commands for plots, each placed in a block by IdentidadeBloco at registration: register,
 * optionally with a chosen Identidade, change all or single fields, remove, and query the
 * reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes
{
    /// <summary>
    /// Area is nullable, and Contorno is a jagged array compared by reference under record
    /// equality.
    /// </summary>
    public record CadastrarTalhao(int IdentidadeBloco, string Nome, double? Area, double[][] Contorno) : Command;

    public sealed record CadastrarTalhaoComIdentidade(int Identidade, int IdentidadeBloco, string Nome, double? Area, double[][] Contorno)
        : CadastrarTalhao(IdentidadeBloco, Nome, Area, Contorno);

    /// <summary>
    /// Carries name, area and contour in one message.
    /// </summary>
    public sealed record AlterarTalhao(int Identidade, string NovoNome, double? NovaArea, double[][] NovoContorno) : Command;

    public sealed record AlterarNomeTalhao(int Identidade, string NovoNome) : Command;

    public sealed record AlterarAreaTalhao(int Identidade, double? NovaArea) : Command;

    public sealed record AlterarContornoTalhao(int Identidade, double[][] NovoContorno) : Command;

    public sealed record DescadastrarTalhao(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTalhao(int Identidade) : Query<SomaReferenciasTalhao>;
}
