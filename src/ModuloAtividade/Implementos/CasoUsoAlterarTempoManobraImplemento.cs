/*
 * Changes an implement's maneuver time by loading the aggregate, applying the value and saving
 * only when the aggregate reports a change. It returns a not-found event, no events, or a
 * maneuver-time-changed event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
    internal sealed class CasoUsoAlterarTempoManobraImplemento
        : CommandHandler<AlterarTempoManobraImplemento>
    {
        private readonly RepositorioImplemento repositorioImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarTempoManobraImplemento(
            RepositorioImplemento repositorioImplemento,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioImplemento = repositorioImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarTempoManobraImplemento request, CancellationToken cancellationToken)
        {
            var implemento = await repositorioImplemento.Restaurar(new IdentidadeImplemento(request.Identidade), cancellationToken)
                .NoSync();

            if (implemento is null)
                return Resultado.Evento(new ImplementoNaoEncontrado(request.Identidade));

            // A null time is passed on as a null Second, not as zero; for example, 12 becomes a
            // Second of 12.
            var tempoManobraImplemento = request.TempoManobra.HasValue ? new Second(request.TempoManobra.Value) : (Second?)null;
            var eventos = implemento.AlterarTempoManobra(tempoManobraImplemento);

            // When the aggregate finds nothing to change, nothing is saved and no event is
            // returned, even though the implement exists.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // The save runs inside the unit of work, so it is begun before Salvar and
                // committed after it.
                await unitOfWork.Begin().NoSync();
                await repositorioImplemento.Salvar(implemento, unitOfWork.Context)
                    .NoSync();
                unitOfWork.Commit();
            }
            // The outgoing event uses the request's raw nullable float, so a cleared time is
            // reported as null.
            return Resultado.Evento(new TempoManobraImplementoAlterado(request.Identidade, request.TempoManobra));
        }
    }
}
