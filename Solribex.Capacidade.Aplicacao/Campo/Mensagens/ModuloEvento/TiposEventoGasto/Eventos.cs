/*
 * Event records for expense event types: registration, rename, removal, and outcomes for an
 * existing identity or name, a missing entry, or a removal refused while subordinates exist. All
 * carry an integer Identidade except the name-conflict event, which carries the Nome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Eventos
{
    public sealed record TipoEventoGastoCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeTipoEventoGastoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoGastoJaExiste(string Nome) : EventMessage;

    public sealed record TipoEventoGastoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoGastoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoEventoGastoComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoEventoGastoDescadastrado(int Identidade) : EventMessage;
}
