/*
 * Sets or clears an operation's risk-prevention recommendation. The operation is restored and a
 * recommendation is built from the request's risk and prevention texts. The aggregate either
 * defines it or removes it, depending on whether one could be built. Unless the aggregate reports
 * no change, the operation is saved in a unit of work. The returned event carries the
 * recommendation as it stands on the aggregate afterwards.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Operacoes;

sealed class CasoUsoAlterarRecomendacaoOperacao : CommandHandler<AlterarRecomendacaoOperacao>
{
    readonly RepositorioOperacao repositorioOperacao;

    readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoAlterarRecomendacaoOperacao(RepositorioOperacao repositorioOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
        this.repositorioOperacao = repositorioOperacao;
        this.unitOfWorkFactory = unitOfWorkFactory;
    }
    
    public async Task<IEnumerable<EventMessage>> Handle(AlterarRecomendacaoOperacao request, CancellationToken cancellationToken)
    {
        var identidadeOperacao = new IdentidadeOperacao(request.Identidade);
        var operacao = await repositorioOperacao.Restaurar(identidadeOperacao, cancellationToken).NoSync();

        if (operacao == null)
            return Resultado.Evento(new OperacaoNaoEncontrada(request.Identidade));

        // Construir may return null for the given texts. That null is how the command expresses
        // "remove the recommendation".
        var recomendacao = PrevencaoDeRisco.Construir(request.NovoRisco, request.NovaPrevencao);

        // Both branches return the aggregate's events. Only the no-change marker among them is
        // inspected.
        var eventos = recomendacao != null ? operacao.DefinirRecomendacao(recomendacao) : operacao.RemoverRecomendacao();

        // An unchanged recommendation, or removing one that is already absent if the aggregate
        // reports that as no change, returns no event and skips the save.
        if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
            return Resultado.NenhumEvento;

        using var unitOfWork = unitOfWorkFactory.Create(cancellationToken);

        await unitOfWork.Begin().NoSync();
        await repositorioOperacao.Salvar(operacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();

        // The values are read back from the aggregate rather than the request, so after a removal
        // both the risk and the prevention fields are null.
        return Resultado.Evento(new RecomendacaoOperacaoAlterada(request.Identidade, operacao.Recomendacao?.DescricaoRisco, operacao.Recomendacao?.InstrucoesPrevencao));
    }
}
