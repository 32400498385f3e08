/*
 * Removes a stored spending event by identity. It restores the aggregate, removes it inside a unit
 * of work and reports it as removed. An identity that restores to null yields a not-found event
 * and no unit of work is opened.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosGasto
{
    using Solribex.Dominio.Aplicacao;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Domain.Model;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoGasto;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosGasto.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoDescadastrarEventoGasto : CommandHandler<DescadastrarEventoGasto>
    {
        private readonly Bus bus; 
        private readonly RepositorioEventoGasto repositorioEventoGasto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarEventoGasto(Bus bus, RepositorioEventoGasto repositorioEventoGasto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioEventoGasto = repositorioEventoGasto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEventoGasto request, CancellationToken cancellationToken = default)
        {
            var identidade = new IdentidadeEventoGasto(request.Identidade);
            // Remover receives the restored aggregate rather than just the identity, so removal
            // happens only for an aggregate the repository could load.
            var eventoGasto = await repositorioEventoGasto.Restaurar(identidade, cancellationToken).NoSync();
            
            if (eventoGasto == null) return Resultado.Evento(new EventoGastoNaoEncontrado(request.Identidade));
            
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoGasto.Remover(eventoGasto, unitOfWork.Context).NoSync();
                // Commit runs only after Remover completes, and the removed event below is
                // returned only when neither step throws.
                unitOfWork.Commit();
            }
            
            return Resultado.Evento(new EventoGastoDescadastrado(request.Identidade));
        }
    }
}
