/*
 * Events answering the Implemento commands. Success records cover creation, renaming, each measure
 * change, Empresa reassociation and removal. Refusals cover a duplicate identity or name, an
 * unknown identity, and a removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos
{
    /// <summary>
    /// The fields put Nome before Empresa, the reverse of the creation command, and the measures
    /// are double?. A null float? measure converts to a null double?.
    /// </summary>
    public sealed record ImplementoCadastrado(int Identidade, int TipoImplemento, string Nome, int Empresa, double? Largura, double? TempoManobra)
        : EventMessage;

    public sealed record IdentidadeImplementoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeImplementoJaExiste(string Nome) : EventMessage;

    public sealed record ImplementoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeImplementoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record LarguraImplementoAlterada(int Identidade, double? Largura) : EventMessage;

    public sealed record TempoManobraImplementoAlterado(int Identidade, double? TempoManobra) : EventMessage;

    public sealed record EmpresaImplementoReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    public sealed record NaoPermitidoDescadastrarImplementoComSubordinados(int Identidade) : EventMessage;

    public sealed record ImplementoDescadastrado(int Identidade) : EventMessage;
}
