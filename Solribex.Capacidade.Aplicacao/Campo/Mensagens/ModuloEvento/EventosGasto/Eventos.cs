/*
 * Events answering the expense-event commands. Registration reports only identity, type and name,
 * while unit and default value appear only in their dedicated change events.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto.Eventos
{
    public sealed record EventoGastoCadastrado(int Identidade, int IdentidadeTipo, string Nome) : EventMessage;

    public sealed record IdentidadeEventoGastoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEventoGastoJaExiste(string Nome) : EventMessage;

    public sealed record EventoGastoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeEventoGastoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeMedidaEventoGastoAlterada(int Identidade, UnidadeMedida NovoUnidadeMedida) : EventMessage;

    /// <summary>
    /// The new default may be null, because the field is nullable.
    /// </summary>
    public sealed record ValorPadraoEventoGastoAlterado(int Identidade, float? NovoValorPadrao) : EventMessage;

    public sealed record EventoGastoDescadastrado(int Identidade) : EventMessage;
}
