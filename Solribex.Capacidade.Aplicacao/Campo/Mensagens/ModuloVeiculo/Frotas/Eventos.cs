/*
 * EventMessage records for Frota, each carrying only what identifies its outcome.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos
{
    /// <summary>
    /// Carries Identidade and Nome only; the ChecklistVeiculo given to CadastrarFrota is not among
    /// its values.
    /// </summary>
    public sealed record FrotaCadastrada(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeFrotaJaExiste(int Identidade) : EventMessage;

    public sealed record NomeFrotaJaExiste(string Nome) : EventMessage;

    public sealed record FrotaNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeFrotaAlterado(int Identidade, string NovoNome) : EventMessage;

    /// <summary>
    /// NovoChecklistVeiculo is int?, matching ReassociarChecklistVeiculo.
    /// </summary>
    public sealed record ChecklistVeiculoReassociado(int Identidade, int? NovoChecklistVeiculo) : EventMessage;

    public sealed record NaoPermitidoDescadastrarFrotaComSubordinados(int Identidade) : EventMessage;

    public sealed record FrotaDescadastrada(int Identidade) : EventMessage;
}
