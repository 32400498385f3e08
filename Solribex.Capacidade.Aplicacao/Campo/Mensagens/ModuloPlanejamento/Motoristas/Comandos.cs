/*
 * Command and Query records for Motorista, keyed by the pair IdentidadePessoa and
 * IdentidadeVeiculo rather than by one Identidade; only CadastrarMotorista also carries a
 * DataCriacao.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas
{
    public sealed record CadastrarMotorista(int IdentidadePessoa, int IdentidadeVeiculo, DateTime DataCriacao) : Command;

    public sealed record DescadastrarMotorista(int IdentidadePessoa, int IdentidadeVeiculo) : Command;

    public sealed record ObterSomaReferenciasMotorista(int IdentidadePessoa, int IdentidadeVeiculo) : Query<SomaReferenciasMotorista>;
}
