/*
 * Commands that link and unlink a work front and a service order, naming the pair by two integer
 * identities.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico
{
    public sealed record CadastrarFrenteTrabalhoOrdemServico(int IdentidadeFrenteTrabalho, int IdentidadeOrdemServico) : Command;

    public sealed record DescadastrarFrenteTrabalhoOrdemServico(int IdentidadeFrenteTrabalho, int IdentidadeOrdemServico) : Command;
}
