/*
 * EventMessage records for Motorista, each keyed by the IdentidadePessoa and IdentidadeVeiculo
 * pair.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Eventos
{
    public sealed record MotoristaCadastrado(int IdentidadePessoa, int IdentidadeVeiculo, DateTime DataCriacao) : EventMessage;

    public sealed record IdentidadeMotoristaJaExiste(int IdentidadePessoa, int IdentidadeVeiculo) : EventMessage;

    public sealed record MotoristaNaoEncontrado(int IdentidadePessoa, int IdentidadeVeiculo) : EventMessage;

    public sealed record NaoPermitidoDescadastrarMotoristaComSubordinados(int IdentidadePessoa, int IdentidadeVeiculo) : EventMessage;

    /// <summary>
    /// Unlike DescadastrarMotorista, this record also carries DataCriacao, so a consumer gets the
    /// pair's creation date with it.
    /// </summary>
    public sealed record MotoristaDescadastrado(int IdentidadePessoa, int IdentidadeVeiculo, DateTime DataCriacao) : EventMessage;
}
