/*
 * EventMessage records for Planejamento, carrying at most an Identidade and a Nome;
 * NomePlanejamentoJaExiste carries only the clashing text, with no Identidade.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos
{
    public sealed record PlanejamentoCadastrado(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadePlanejamentoJaExiste(int Identidade) : EventMessage;

    public sealed record NomePlanejamentoJaExiste(string Nome) : EventMessage;

    public sealed record PlanejamentoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomePlanejamentoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarPlanejamentoComSubordinados(int Identidade) : EventMessage;

    public sealed record PlanejamentoDescadastrado(int Identidade) : EventMessage;
}
