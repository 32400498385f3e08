/*
 * Renames one expense event. It restores the aggregate, applies the new name in memory, drops the
 * request if nothing changed, and rejects a name already in use. Only then does it save inside a
 * unit of work and report the change. Every early exit returns a single event or none, and writes
 * nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoGasto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosGasto
{
  internal sealed class CasoUsoAlterarNomeEventoGasto : CommandHandler<AlterarNomeEventoGasto>
  {
    private readonly RepositorioEventoGasto repositorioEventoGasto;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoAlterarNomeEventoGasto(RepositorioEventoGasto repositorioEventoGasto,
                                         UnitOfWorkFactory unitOfWorkFactory)
    {
      this.repositorioEventoGasto = repositorioEventoGasto;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeEventoGasto request, CancellationToken cancellationToken)
    {
      // The raw identity from the message is wrapped in the domain identity type that the
      // repository expects.
      IdentidadeEventoGasto identidade = new IdentidadeEventoGasto(request.Identidade);

      EventoGasto eventoGasto = await repositorioEventoGasto.Restaurar(identidade, cancellationToken).NoSync();

      // A missing aggregate is reported as an event rather than thrown, so a caller such as the
      // combined edit still gets a result list.
      if (eventoGasto == null)
        return Resultado.Evento(new EventoGastoNaoEncontrado(request.Identidade));

      var novoNome = new NomeEntidade(request.NovoNome);

      // The aggregate is changed before the uniqueness check. If the name then turns out to be
      // taken, the modified aggregate is simply never saved.
      DomainEventCollection eventos = eventoGasto.AlterarNome(novoNome);

      // Renaming to the current name yields the no-change marker. Returning here also skips the
      // lookup below, which could otherwise find the aggregate's own name and answer with a
      // duplicate-name event.
      if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
        return Resultado.NenhumEvento;

      bool nomeEncontrado = await repositorioEventoGasto.NomeExiste(novoNome, cancellationToken).NoSync();

      if (nomeEncontrado)
        return Resultado.Evento(new NomeEventoGastoJaExiste(novoNome.Valor));

      // Begin must finish before Salvar uses the context, and Commit is reached only if Salvar did
      // not throw. Leaving the using block disposes the unit of work on either path.
      using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioEventoGasto.Salvar(eventoGasto, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }

      return Resultado.Evento(new NomeEventoGastoAlterado(request.Identidade, request.NovoNome));
    }
  }
}
