/*
 * Handles the command that sets the implement recommendation for one implement-operation pair.
 * Handle restores the ImplementoOperacao aggregate by the composite identity of implement and
 * operation and hands the requested recommendation to DefinirRecomendacaoImplemento. It saves only
 * when the aggregate's events show a change. A missing pair returns
 * ImplementoOperacaoNaoEncontrado and an unchanged recommendation returns no event, and neither
 * case opens a unit of work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao;
using Solribex.Dominio.Aplicacao;
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ImplementosOperacao
{
  internal sealed class CasoUsoAlterarRecomendacaoImplemento : CommandHandler<AlterarRecomendacaoImplemento>
  {
    private readonly RepositorioImplementoOperacao repositorioImplementoOperacao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;
    public CasoUsoAlterarRecomendacaoImplemento(RepositorioImplementoOperacao repositorioImplementoOperacao, UnitOfWorkFactory unitOfWorkFactory)
    {
      this.repositorioImplementoOperacao = repositorioImplementoOperacao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }
    public async Task<IEnumerable<EventMessage>> Handle(AlterarRecomendacaoImplemento request, CancellationToken cancellationToken)
    {
      IdentidadeOperacao identidadeOperacao = new IdentidadeOperacao(request.Operacao);
      IdentidadeImplemento identidadeImplemento = new IdentidadeImplemento(request.Implemento);
      ImplementoOperacao implementoOperacao = await repositorioImplementoOperacao.Restaurar(new IdentidadeImplementoOperacao(identidadeImplemento, identidadeOperacao), cancellationToken).NoSync();
      if (implementoOperacao == null)
      {
        return Resultado.Evento(new ImplementoOperacaoNaoEncontrado(request.Implemento, request.Operacao));
      }
      // The request value goes to the aggregate as it is, and this handler runs no check on it.
      DomainEventCollection eventos = implementoOperacao.DefinirRecomendacaoImplemento(request.RecomendacaoImplemento);
      if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;
      using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        // Begin runs before Salvar so the save uses the unit of work's Context, and Commit follows
        // only if both complete without throwing.
        await unitOfWork.Begin().NoSync();
        await repositorioImplementoOperacao.Salvar(implementoOperacao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }
      // The returned event repeats the requested recommendation and does not read it back from the
      // aggregate.
      return Resultado.Evento(new RecomendacaoImplementoAlterada(request.Implemento, request.Operacao, request.RecomendacaoImplemento));
    }
  }
}
