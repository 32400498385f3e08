/*
 * Events answering the TipoAtividade commands. Success records cover creation, renaming and
 * removal. Refusals cover a duplicate identity or name, an unknown identity, and a removal blocked
 * by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos
{
    public sealed record TipoAtividadeCadastrada(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeTipoAtividadeJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoAtividadeJaExiste(string Nome) : EventMessage;

    public sealed record TipoAtividadeNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeTipoAtividadeAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoAtividadeComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoAtividadeDescadastrada(int Identidade) : EventMessage;
}
