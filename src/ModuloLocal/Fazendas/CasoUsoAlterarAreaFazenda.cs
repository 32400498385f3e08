/*
 * Changes a farm's area in response to a command. The handler restores the farm aggregate by
 * identity and returns a not-found event if there is none. Otherwise it turns the optional numeric
 * area into a Hectare and lets the aggregate decide whether anything changed. Only a real change
 * is saved, inside a unit of work, and then reported as an area-changed event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Area;

// ReSharper disable ConvertIfStatementToNullCoalescingAssignment

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas
{
    internal sealed class CasoUsoAlterarAreaFazenda :
        CommandHandler<AlterarAreaFazenda>
    {
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarAreaFazenda(
            RepositorioFazenda repositorioFazenda,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarAreaFazenda request, CancellationToken cancellationToken)
        {
            var fazenda = await repositorioFazenda.Restaurar(new IdentidadeFazenda(request.Identidade), cancellationToken).NoSync();

            if (fazenda == null) return Resultado.Evento(new FazendaNaoEncontrada(request.Identidade));

            // A missing NovaArea becomes a null Hectare instead of being rejected, so the
            // aggregate receives the absent value; for example, 12.5 becomes Hectare(12.5).
            var area = request.NovaArea.HasValue ? new Hectare(request.NovaArea.Value) : (Hectare?)null;

            var eventos = fazenda.AlterarArea(area);

            // Returning here skips the unit of work, so an unchanged farm is never written and no
            // change event is produced.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Begin must complete before Salvar, which writes through the unit's Context; if
            // Salvar throws, Commit is skipped and the using block disposes the unit uncommitted.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioFazenda.Salvar(fazenda, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event carries the request's raw value, not the Hectare stored by the aggregate.
            return Resultado.Evento(new AreaFazendaAlterada(
                identidade: request.Identidade,
                novaArea: request.NovaArea
            ));
        }
    }
}
