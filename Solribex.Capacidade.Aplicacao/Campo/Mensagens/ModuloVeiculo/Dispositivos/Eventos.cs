/*
 * EventMessage records for Dispositivo, each carrying only what identifies its outcome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos
{
    /// <summary>
    /// Mirrors CadastrarDispositivo with Identidade in front; FrenteTrabalho stays int? as in the
    /// command.
    /// </summary>
    public sealed record DispositivoCadastrado(int Identidade, string Nome, int Empresa, int? FrenteTrabalho) : EventMessage;

    public sealed record IdentidadeDispositivoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeDispositivoJaExiste(string Nome) : EventMessage;

    public sealed record DispositivoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeDispositivoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record EmpresaDispositivoReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    /// <summary>
    /// NovaFrenteTrabalho is int?, matching AlterarFrenteTrabalhoDispositivo, so a null fits here
    /// as well.
    /// </summary>
    public sealed record FrenteTrabalhoDispositivoAlterada(int Identidade, int? NovaFrenteTrabalho) : EventMessage;

    public sealed record NaoPermitidoDescadastrarDispositivoComSubordinados(int Identidade) : EventMessage;

    public sealed record DispositivoDescadastrado(int Identidade) : EventMessage;
}
