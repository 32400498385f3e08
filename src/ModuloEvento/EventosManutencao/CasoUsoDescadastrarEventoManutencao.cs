/*
 * Deletes one maintenance event. It restores the aggregate by identity and answers with a
 * not-found event when there is none. Otherwise it removes the aggregate inside a unit of work and
 * reports the removal with the identity from the request.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao
{
  internal sealed class CasoUsoDescadastrarEventoManutencao : CommandHandler<DescadastrarEventoManutencao>
  {
    private readonly Bus bus;
    private readonly RepositorioEventoManutencao repositorioEventoManutencao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoDescadastrarEventoManutencao(Bus bus,
                                               RepositorioEventoManutencao repositorioEventoManutencao,
                                               UnitOfWorkFactory unitOfWorkFactory)
    {
      this.bus = bus;
      this.repositorioEventoManutencao = repositorioEventoManutencao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEventoManutencao request, CancellationToken cancellationToken)
    {
      var identidade = new IdentidadeEventoManutencao(request.Identidade);

      // The aggregate is restored first, so the repository's Remover receives the full entity
      // rather than only its identity.
      EventoManutencao eventoManutencao = await repositorioEventoManutencao.Restaurar(identidade, cancellationToken).NoSync();

      // Deleting an unknown identity is reported as an event, not an exception, and opens no unit
      // of work.
      if (eventoManutencao == null)
        return Resultado.Evento(new EventoManutencaoNaoEncontrado(request.Identidade));

      // Remover runs in the unit of work's context and becomes final only when Commit is reached
      // without an exception.
      using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioEventoManutencao.Remover(eventoManutencao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }

      // The event echoes the raw identity from the request.
      return Resultado.Evento(new EventoManutencaoDescadastrado(request.Identidade));
    }
  }
}
