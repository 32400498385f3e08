/*
 * Events for a Controlador: creation, renaming, a number change, an unknown identity, a duplicate
 * name, and removal.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos
{
    public sealed record ControladorCadastrado(int Identidade, int SecaoProdutoAplicacao, string Nome, short NumeroControlador) : EventMessage;

    public sealed record NomeControladorJaExiste(string Nome) : EventMessage;

    public sealed record ControladorNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeControladorAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NumeroControladorAlterado(int Identidade, short NovoNumeroControlador) : EventMessage;

    /// <summary>
    /// This record repeats all four creation fields, so the removed values travel with the event.
    /// </summary>
    public sealed record ControladorDescadastrado(int Identidade, int SecaoProdutoAplicacao, string Nome, short NumeroControlador) : EventMessage;
}
