/*
 * Changes the unit of measure of a maintenance event. It restores the aggregate, maps the message
 * enum onto the domain enum, lets the aggregate decide whether anything changed, and saves it in a
 * unit of work. Not found, unchanged and changed each yield a different result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao
{
    internal sealed class CasoUsoAlterarUnidadeMedidaEventoManutencao : CommandHandler<AlterarUnidadeMedidaEventoManutencao>
    {
        private readonly RepositorioEventoManutencao _repositorioEventoManutencao;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;

        public CasoUsoAlterarUnidadeMedidaEventoManutencao(RepositorioEventoManutencao repositorioEventoManutencao, UnitOfWorkFactory unitOfWorkFactory)
        {
            _repositorioEventoManutencao = repositorioEventoManutencao;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarUnidadeMedidaEventoManutencao request, CancellationToken cancellationToken)
        {
            EventoManutencao eventoManutencao = await _repositorioEventoManutencao.Restaurar(new IdentidadeEventoManutencao(request.Identidade), cancellationToken).NoSync();
            if (eventoManutencao == null) return Resultado.Evento(new EventoManutencaoNaoEncontrado(request.Identidade));

            // The message value is converted by member name, not by number: ToString gives the
            // name and Enum.Parse looks it up in the domain enum. A name missing there throws
            // ArgumentException, while an undefined numeric value becomes a string of digits and
            // passes through as that number.
            DomainEventCollection eventos = eventoManutencao.AlterarUnidadeMedida((UnidadeMedida)Enum.Parse(typeof(UnidadeMedida), request.NovoUnidadeMedida.ToString()));
            // No save happens when the aggregate reports no change.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (UnitOfWork unitOfWork = _unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await _repositorioEventoManutencao.Salvar(eventoManutencao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the request's message-enum value, not the parsed domain value.
            return Resultado.Evento(new UnidadeMedidaEventoManutencaoAlterada(request.Identidade, request.NovoUnidadeMedida));
        }
    }
}
