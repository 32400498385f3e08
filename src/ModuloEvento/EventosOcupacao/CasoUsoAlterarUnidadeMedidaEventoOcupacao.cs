/*
 * Changes the unit of measure of a stored occupancy event. It restores the aggregate, converts the
 * message's unit into the domain unit by member name, lets the aggregate apply it, and saves
 * through a unit of work only when something changed. Results come back as events: not found, none
 * for an unchanged unit, or unit changed.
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
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using UnidadeMedidaEntidade = Solribex.Capacidade.Dominio.Estrutura.Modelo.UnidadeMedida;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao
{
    internal sealed class CasoUsoAlterarUnidadeMedidaEventoOcupacao : CommandHandler<AlterarUnidadeMedidaEventoOcupacao>
    {
        private readonly RepositorioEventoOcupacao repositorioEventoOcupacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarUnidadeMedidaEventoOcupacao(RepositorioEventoOcupacao repositorioEventoOcupacao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoOcupacao = repositorioEventoOcupacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarUnidadeMedidaEventoOcupacao request, CancellationToken cancellationToken)
        {
            EventoOcupacao eventoOcupacao = await repositorioEventoOcupacao.Restaurar(new IdentidadeEventoOcupacao(request.Identidade), cancellationToken).NoSync();

            if (eventoOcupacao == null)
                return Resultado.Evento(new EventoOcupacaoNaoEncontrado(request.Identidade));

            // The message enum and the domain enum are distinct types, so the value is mapped by
            // member name with a case-sensitive Enum.Parse. A name with no matching domain member
            // makes Enum.Parse throw an ArgumentException before anything is saved.
            DomainEventCollection eventos = eventoOcupacao.AlterarUnidadeMedida((UnidadeMedidaEntidade)System.Enum.Parse(typeof(UnidadeMedidaEntidade), request.NovoUnidadeMedida.ToString(), false));

            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoOcupacao.Salvar(eventoOcupacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The returned event carries the unit as it arrived in the request, not the converted
            // domain value.
            return Resultado.Evento(new UnidadeMedidaEventoOcupacaoAlterada(request.Identidade, request.NovoUnidadeMedida));
        }
    }
}
