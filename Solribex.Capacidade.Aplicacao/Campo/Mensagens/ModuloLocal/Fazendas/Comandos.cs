/*
 * Commands for farms, each linked to an integer Empresa: register, optionally with a chosen
 * Identidade, change all or single fields, move to another Empresa, remove, and query the
 * reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas
{
    public record CadastrarFazenda(string Nome, int Empresa, double? Area, double[][] Contorno) : Command;

    public sealed record CadastrarFazendaComIdentidade(int Identidade, string Nome, int Empresa, double? Area, double[][] Contorno)
        : CadastrarFazenda(Nome, Empresa, Area, Contorno);

    /// <summary>
    /// Parameter order differs from CadastrarFazenda: name, area and contour come first and
    /// NovaEmpresa last, so positional construction must follow this order.
    /// </summary>
    public sealed record AlterarFazenda(int Identidade, string NovoNome, double? NovaArea, double[][] NovoContorno, int NovaEmpresa) : Command;

    public sealed record AlterarNomeFazenda(int Identidade, string NovoNome) : Command;

    public sealed record AlterarAreaFazenda(int Identidade, double? NovaArea) : Command;

    public sealed record AlterarContornoFazenda(int Identidade, double[][] NovoContorno) : Command;

    /// <summary>
    /// Carries only the new Empresa.
    /// </summary>
    public sealed record ReassociarEmpresaFazenda(int Identidade, int NovaEmpresa) : Command;

    public sealed record DescadastrarFazenda(int Identidade) : Command;

    public sealed record ObterSomaReferenciasFazenda(int Identidade) : Query<SomaReferenciasFazenda>;
}
