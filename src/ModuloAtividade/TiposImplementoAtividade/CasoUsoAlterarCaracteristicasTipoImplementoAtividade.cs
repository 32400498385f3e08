/*
 * Handles the command that changes the rpm and speed ranges, for transit and for work, of an
 * existing implement-type/activity pairing. It restores the aggregate by a composite identity
 * built from the request's implement-type and activity ids, and lets the aggregate apply the new
 * values. It saves only when the aggregate reports a change, inside a unit of work that must be
 * begun before the save and committed after it. The result is a single not-found event, a
 * characteristics-changed event, or no event at all.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Extensions;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplementoAtividade
{
    internal sealed class CasoUsoAlterarCaracteristicasTipoImplementoAtividade : CommandHandler<Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.AlterarCaracteristicasTipoImplementoAtividade>
    {
        private readonly RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarCaracteristicasTipoImplementoAtividade(RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplementoAtividade = repositorioTipoImplementoAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.AlterarCaracteristicasTipoImplementoAtividade request, CancellationToken cancellationToken)
        {
            var identidadeAtividade = new IdentidadeAtividade(request.Atividade);
            var identidadeTipoImplemento = new IdentidadeTipoImplemento(request.TipoImplemento);

            // The composite identity takes the implement type first and the activity second. A
            // null result from the repository is treated as the pairing not existing, and the
            // handler returns before anything is stored.
            var tipoImplementoAtividade = await repositorioTipoImplementoAtividade.Restaurar(new IdentidadeTipoImplementoAtividade(identidadeTipoImplemento, identidadeAtividade), cancellationToken).NoSync();

            if (tipoImplementoAtividade == null)
            {
                return Resultado.Evento(new TipoImplementoAtividadeNaoEncontrado(request.TipoImplemento, request.Atividade));
            }

            var rpmMinimoTranslado = request.RpmMinimoTranslado;
            var rpmMaximoTranslado = request.RpmMaximoTranslado;
            // Speeds arrive as plain nullable numbers and are wrapped as km/h values only when
            // present, so an omitted speed stays null rather than becoming zero. For example, 8.5
            // becomes KilometrePerHour(8.5). Rpm values pass through unchanged.
            var velocidadeMinimaTranslado = request.VelocidadeMinimaTranslado.HasValue ? new KilometrePerHour(request.VelocidadeMinimaTranslado.Value) : default(KilometrePerHour?);
            var velocidadeMaximaTranslado = request.VelocidadeMaximaTranslado.HasValue ? new KilometrePerHour(request.VelocidadeMaximaTranslado.Value) : default(KilometrePerHour?);
            var rpmMinimoTrabalho = request.RpmMinimoTrabalho;
            var rpmMaximoTrabalho = request.RpmMaximoTrabalho;
            var velocidadeMinimaTrabalho = request.VelocidadeMinimaTrabalho.HasValue ? new KilometrePerHour(request.VelocidadeMinimaTrabalho.Value) : default(KilometrePerHour?);
            var velocidadeMaximaTrabalho = request.VelocidadeMaximaTrabalho.HasValue ? new KilometrePerHour(request.VelocidadeMaximaTrabalho.Value) : default(KilometrePerHour?);

            var eventos = tipoImplementoAtividade.DefinirCaracteristicas(rpmMinimoTranslado, rpmMaximoTranslado, velocidadeMinimaTranslado, velocidadeMaximaTranslado, rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho);

            // If the aggregate reports that nothing changed, the handler returns an empty result
            // without opening a unit of work or saving, so sending the same values again produces
            // no event.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Salvar uses the unit of work's context, so it runs only after Begin completes. If
            // Salvar throws, Commit is never reached, and the exception leaves the using block,
            // which still disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTipoImplementoAtividade.Salvar(tipoImplementoAtividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event echoes the raw request values, not the wrapped speeds or the
            // aggregate's stored state.
            return Resultado.Evento(new CaracteristicasTipoImplementoAtividadeAlteradas(request.TipoImplemento, request.Atividade, request.RpmMinimoTranslado, request.RpmMaximoTranslado, request.VelocidadeMinimaTranslado, request.VelocidadeMaximaTranslado, request.RpmMinimoTrabalho, request.RpmMaximoTrabalho, request.VelocidadeMinimaTrabalho, request.VelocidadeMaximaTrabalho));
        }
    }
}
