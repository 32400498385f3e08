/*
 * Commands for an Implemento, tied to a TipoImplemento and an Empresa, with an optional Largura
 * and TempoManobra. AlterarImplemento changes the name, both measures and the Empresa at once,
 * while separate commands change each one alone. A query returns the Implemento's reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos
{
    public record CadastrarImplemento(int TipoImplemento, int Empresa, string Nome, float? Largura, float? TempoManobra) : Command;

    public sealed record CadastrarImplementoComIdentidade(int Identidade, int TipoImplemento, int Empresa, string Nome, float? Largura, float? TempoManobra)
        : CadastrarImplemento(TipoImplemento, Empresa, Nome, Largura, TempoManobra);

    /// <summary>
    /// The measures are double? here but float? at creation. A float? widens to double? implicitly,
    /// but going the other way needs an explicit cast.
    /// </summary>
    public sealed record AlterarImplemento(int Identidade, string NovoNome, double? Largura, double? TempoManobra, int NovaEmpresa) : Command;

    public sealed record AlterarNomeImplemento(int Identidade, string NovoNome) : Command;

    public sealed record AlterarLarguraImplemento(int Identidade, double? Largura) : Command;

    public sealed record AlterarTempoManobraImplemento(int Identidade, double? TempoManobra) : Command;

    public sealed record ReassociarEmpresaImplemento(int Identidade, int NovaEmpresa) : Command;

    public sealed record DescadastrarImplemento(int Identidade) : Command;

    public sealed record ObterSomaReferenciasImplemento(int Identidade) : Query<SomaReferenciasImplemento>;
}
