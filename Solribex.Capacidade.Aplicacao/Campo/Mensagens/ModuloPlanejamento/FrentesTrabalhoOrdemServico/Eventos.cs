/*
 * Event records for a work front and service order link: created, not found, and removed, each
 * carrying both integer identities and no other data.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico.Eventos
{
    public sealed record FrenteTrabalhoOrdemServicoCadastrado(int IdentidadeFrenteTrabalho, int IdentidadeOrdemServico) : EventMessage;

    public sealed record FrenteTrabalhoOrdemServicoNaoEncontrado(int IdentidadeFrenteTrabalho, int IdentidadeOrdemServico) : EventMessage;

    public sealed record FrenteTrabalhoOrdemServicoDescadastrado(int IdentidadeFrenteTrabalho, int IdentidadeOrdemServico) : EventMessage;
}
