/*
 * Sets or clears the default value of a stored alarm event. It restores the aggregate, wraps the
 * optional number in a ValorPadrao, lets the aggregate decide whether anything changed, and saves
 * inside a unit of work. The outcome is a not-found event, no events, or one changed event
 * carrying the requested value.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosAlarme
{
    using Solribex.Dominio.Aplicacao;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme;

    using  Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosAlarme.Eventos;

    using  Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using  Solribex.Capacidade.Dominio.Estrutura.Modelo;

    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoAlterarValorPadraoEventoAlarme : CommandHandler<AlterarValorPadraoEventoAlarme>
    {
        private readonly RepositorioEventoAlarme repositorioEventoAlarme;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarValorPadraoEventoAlarme(RepositorioEventoAlarme repositorioEventoAlarme, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoAlarme = repositorioEventoAlarme;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarValorPadraoEventoAlarme request, CancellationToken cancellationToken = default)
        {
            var eventoAlarme = await repositorioEventoAlarme.Restaurar(new IdentidadeEventoAlarme(request.Identidade), cancellationToken).NoSync();
            
            if (eventoAlarme == null) return Resultado.Evento(new EventoAlarmeNaoEncontrado(request.Identidade));
            
            // This stays null when the request carries no value, so the aggregate receives null
            // instead of a ValorPadrao. For example, NovoValorPadrao 2.5 becomes ValorPadrao(2.5),
            // while an absent value passes null.
            ValorPadrao valorPadrao = null;

            if (request.NovoValorPadrao.HasValue) 
                valorPadrao = new ValorPadrao(request.NovoValorPadrao.Value);
            
            var eventos = eventoAlarme.AlterarValorPadrao(valorPadrao);

            // An unchanged value returns an empty result and no unit of work is opened.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoAlarme.Salvar(eventoAlarme, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            
            // The event repeats the nullable request value, so a cleared default is reported as
            // null.
            return Resultado.Evento(new ValorPadraoEventoAlarmeAlterado(request.Identidade, request.NovoValorPadrao));
        }
    }
}
