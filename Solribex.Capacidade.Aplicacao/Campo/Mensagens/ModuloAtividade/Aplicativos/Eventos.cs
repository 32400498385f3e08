/*
 * Events reporting the outcome of the Aplicativo commands. Success records cover creation,
 * renaming and removal. Refusal records cover a duplicate identity or name, an unknown identity,
 * and a removal blocked by subordinates.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos
{
    public sealed record AplicativoCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeAplicativoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeAplicativoJaExiste(string Nome) : EventMessage;

    public sealed record AplicativoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeAplicativoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarAplicativoComSubordinados(int Identidade) : EventMessage;

    public sealed record AplicativoDescadastrado(int Identidade) : EventMessage;
}
