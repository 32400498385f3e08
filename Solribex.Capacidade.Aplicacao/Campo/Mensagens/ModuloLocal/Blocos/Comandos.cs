/*
 * Commands for blocks: register under a farm, optionally with a chosen Identidade, change all or
 * single fields, remove, and query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos
{
    /// <summary>
    /// Contorno is a jagged array held by reference, so record equality compares that reference and
    /// not the coordinates.
    /// </summary>
    public record CadastrarBloco(int IdentidadeFazenda, string Nome, double? Area, double[][] Contorno) : Command;

    public sealed record CadastrarBlocoComIdentidade(int Identidade, int IdentidadeFazenda, string Nome, double? Area, double[][] Contorno)
        : CadastrarBloco(IdentidadeFazenda, Nome, Area, Contorno);

    /// <summary>
    /// Carries name, area and contour together, with the area nullable.
    /// </summary>
    public sealed record AlterarBloco(int Identidade, string NovoNome, double? NovaArea, double[][] NovoContorno) : Command;

    public sealed record AlterarNomeBloco(int Identidade, string NovoNome) : Command;

    public sealed record AlterarAreaBloco(int Identidade, double? NovaArea) : Command;

    public sealed record AlterarContornoBloco(int Identidade, double[][] NovoContorno) : Command;

    public sealed record DescadastrarBloco(int Identidade) : Command;

    public sealed record ObterSomaReferenciasBloco(int Identidade) : Query<SomaReferenciasBloco>;
}
