/*
 * Events answering the alarm-event commands. The registration event reports identity, type and
 * name, and the unit and default value are published only through their own change events.
 */
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos
{
    public sealed record EventoAlarmeCadastrado(int Identidade, int IdentidadeTipo, string Nome) : EventMessage;

    public sealed record IdentidadeEventoAlarmeJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEventoAlarmeJaExiste(string Nome) : EventMessage;

    public sealed record EventoAlarmeNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeEventoAlarmeAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record UnidadeMedidaEventoAlarmeAlterada(int Identidade, UnidadeMedida NovoUnidadeMedida) : EventMessage;

    /// <summary>
    /// A null NovoValorPadrao is a legal value here, because the field is nullable.
    /// </summary>
    public sealed record ValorPadraoEventoAlarmeAlterado(int Identidade, float? NovoValorPadrao) : EventMessage;

    public sealed record EventoAlarmeDescadastrado(int Identidade) : EventMessage;
}
