/*
 * Removes a stored alarm event. It restores the aggregate by identity and, if one is found,
 * removes it inside a unit of work and returns a removed event. An unknown identity returns a
 * not-found event and changes nothing.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosAlarme
{
    using Solribex.Dominio.Aplicacao;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Domain.Model;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoDescadastrarEventoAlarme : CommandHandler<DescadastrarEventoAlarme>
    {
        private readonly Bus bus; 
        private readonly RepositorioEventoAlarme repositorioEventoAlarme;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarEventoAlarme(Bus bus, RepositorioEventoAlarme repositorioEventoAlarme, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioEventoAlarme = repositorioEventoAlarme;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarEventoAlarme request, CancellationToken cancellationToken = default)
        {
            var identidade = new IdentidadeEventoAlarme(request.Identidade);
            // Because the aggregate is restored first, Remover only ever receives a loaded
            // aggregate, and an absent identity is reported instead of being passed on.
            var alarme = await repositorioEventoAlarme.Restaurar(identidade, cancellationToken).NoSync();
            
            if (alarme == null) return Resultado.Evento(new EventoAlarmeNaoEncontrado(request.Identidade));
            
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoAlarme.Remover(alarme, unitOfWork.Context).NoSync();
                // Commit follows Remover in the same unit of work. If Remover throws, Commit is
                // skipped and the exception leaves Handle without returning an event.
                unitOfWork.Commit();
            }
            
            return Resultado.Evento(new EventoAlarmeDescadastrado(request.Identidade));
        }
    }
}
