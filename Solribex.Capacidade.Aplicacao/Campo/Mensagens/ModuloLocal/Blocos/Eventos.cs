/*
 * Event records for blocks: registration with farm, name, area and contour, changes of name, area
 * and contour, removal, and outcomes for an existing identity or name, a missing entry, or a
 * removal refused while subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos
{
    /// <summary>
    /// The farm id is named Fazenda here, not IdentidadeFazenda.
    /// </summary>
    public sealed record BlocoCadastrado(int Identidade, int Fazenda, string Nome, double? Area, double[][] Contorno) : EventMessage;

    public sealed record IdentidadeBlocoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeBlocoJaExiste(string Nome) : EventMessage;

    public sealed record BlocoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeBlocoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record AreaBlocoAlterada(int Identidade, double? NovaArea) : EventMessage;

    public sealed record ContornoBlocoAlterado(int Identidade, double[][] NovoContorno) : EventMessage;

    public sealed record NaoPermitidoDescadastrarBlocoComSubordinados(int Identidade) : EventMessage;

    public sealed record BlocoDescadastrado(int Identidade) : EventMessage;
}
