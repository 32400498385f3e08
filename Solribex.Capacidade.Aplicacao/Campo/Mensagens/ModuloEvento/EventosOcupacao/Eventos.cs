/*
 * Event records answering the occupancy event commands: registration, name and unit changes,
 * removal, and outcomes for an existing identity or name or a missing entry.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao.Eventos
{
    /// <summary>
    /// Unlike the maintenance and sensor registration events, this one also carries the
    /// UnidadeMedida.
    /// </summary>
    public sealed record EventoOcupacaoCadastrado(int Identidade, int IdentidadeTipo, string Nome, UnidadeMedida UnidadeMedida) : EventMessage;

    public sealed record IdentidadeEventoOcupacaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEventoOcupacaoJaExiste(string Nome) : EventMessage;

    public sealed record EventoOcupacaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeEventoOcupacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeMedidaEventoOcupacaoAlterada(int Identidade, UnidadeMedida NovoUnidadeMedida) : EventMessage;

    public sealed record EventoOcupacaoDescadastrado(int Identidade) : EventMessage;
}
