/*
 * Events answering the Atividade commands. Success records cover creation, renaming, an Aplicativo
 * change and removal. Refusals cover a duplicate identity or name, an unknown identity, and a
 * removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos
{
    public sealed record AtividadeCadastrada(int Identidade, int TipoAtividade, string Nome, int Aplicativo) : EventMessage;

    /// <summary>
    /// The fields run TipoAtividade then Identidade; both are int, so a swapped positional call
    /// still compiles.
    /// </summary>
    public sealed record IdentidadeAtividadeJaExiste(int TipoAtividade, int Identidade) : EventMessage;

    public sealed record NomeAtividadeJaExiste(string Nome) : EventMessage;

    public sealed record AtividadeNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeAtividadeAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record AplicativoAtividadeAlterado(int Identidade, int NovoAplicativo) : EventMessage;

    public sealed record NaoPermitidoDescadastrarAtividadeComSubordinados(int Identidade) : EventMessage;

    public sealed record AtividadeDescadastrada(int Identidade) : EventMessage;
}
