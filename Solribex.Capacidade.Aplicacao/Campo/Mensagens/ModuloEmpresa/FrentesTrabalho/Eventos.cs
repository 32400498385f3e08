/*
 * Events that answer the work-front commands. Success events report the new values, and refusals
 * cover a duplicate identity, a duplicate name, a missing work front and removal with
 * subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos
{
    /// <summary>
    /// Carries both permission strings so subscribers learn the full initial state.
    /// </summary>
    public sealed record FrenteTrabalhoCadastrada(int Identidade, string Nome, string PermissaoPlanejamento, string PermissaoVisualizacaoPlanejamento)
        : EventMessage;

    public sealed record IdentidadeFrenteTrabalhoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeFrenteTrabalhoJaExiste(string Nome) : EventMessage;

    public sealed record FrenteTrabalhoNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeFrenteTrabalhoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record PermissaoPlanejamentoFrenteTrabalhoAlterada(int Identidade, string NovaPermissaoPlanejamento) : EventMessage;

    public sealed record PermissaoVisualizacaoPlanejamentoFrenteTrabalhoAlterada(int Identidade, string NovaPermissaoVisualizacaoPlanejamento)
        : EventMessage;

    public sealed record NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados(int Identidade) : EventMessage;

    /// <summary>
    /// Reports only the identity of the removed work front.
    /// </summary>
    public sealed record FrenteTrabalhoDescadastrada(int Identidade) : EventMessage;
}
