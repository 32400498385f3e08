/*
 * Removes an occupancy event. It restores the aggregate by identity and reports a not-found event
 * when nothing is restored; otherwise it removes the aggregate inside a unit of work and reports
 * it as removed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao
{
    internal sealed class CasoUsoDescadastrarEventoOcupacao : CommandHandler<DescadastrarEventoOcupacao>
    {
        private readonly Bus _bus;
        private readonly RepositorioEventoOcupacao _repositorioEventoOcupacao;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;

        public CasoUsoDescadastrarEventoOcupacao(Bus bus, RepositorioEventoOcupacao repositorioEventoOcupacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            _bus = bus;
            _repositorioEventoOcupacao = repositorioEventoOcupacao;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEventoOcupacao request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeEventoOcupacao(request.Identidade);

            // Restoring first turns a missing identity into a returned message instead of a
            // removal attempt against the store.
            EventoOcupacao eventoOcupacao = await _repositorioEventoOcupacao.Restaurar(identidade, cancellationToken).NoSync();
            if (eventoOcupacao == null) return Resultado.Evento(new EventoOcupacaoNaoEncontrado(request.Identidade));

            // Begin opens the context that Remover writes through. Commit follows only if Remover
            // completes, and the using block disposes the unit either way.
            using (UnitOfWork unitOfWork = _unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await _repositorioEventoOcupacao.Remover(eventoOcupacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The removal event echoes the raw request identity.
            return Resultado.Evento(new EventoOcupacaoDescadastrado(request.Identidade));
        }
    }
}
