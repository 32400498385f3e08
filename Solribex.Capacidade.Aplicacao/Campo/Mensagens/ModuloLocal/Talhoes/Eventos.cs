/*
 * Event records for plots: registration, changes of name, area and contour, removal, and outcomes
 * for an existing identity or name, a missing entry, or a removal refused while subordinates
 * exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos
{
    /// <summary>
    /// Lowercase positional parameters give lowercase properties, such as identidade and bloco.
    /// </summary>
    public sealed record TalhaoCadastrado(int identidade, int bloco, string nome, double? area, double[][] contorno) : EventMessage;

    public sealed record IdentidadeTalhaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTalhaoJaExiste(string Nome) : EventMessage;

    public sealed record TalhaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTalhaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record AreaTalhaoAlterada(int Identidade, double? NovaArea) : EventMessage;

    public sealed record ContornoTalhaoAlterado(int Identidade, double[][] NovoContorno) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTalhaoComSubordinados(int Identidade) : EventMessage;

    public sealed record TalhaoDescadastrado(int Identidade) : EventMessage;
}
