/*
 * Handles the command that changes the recommendation text stored on an existing
 * implement-type/activity pairing. The pairing is restored by its composite identity, and when it
 * is missing a not-found event is returned without touching storage. Otherwise the aggregate
 * applies the new recommendation. Only if it reports a change is it saved in a unit of work that
 * is begun and then committed, and a recommendation-changed event carrying the request's values is
 * returned.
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

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplementoAtividade
{
    internal sealed class CasoUsoAlterarRecomendacaoTipoImplemento : CommandHandler<Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.AlterarRecomendacaoTipoImplemento>
    {
        private readonly RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarRecomendacaoTipoImplemento(RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplementoAtividade = repositorioTipoImplementoAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.AlterarRecomendacaoTipoImplemento request, CancellationToken cancellationToken)
        {
            var identidadeAtividade = new IdentidadeAtividade(request.Atividade);
            var identidadeTipoImplemento = new IdentidadeTipoImplemento(request.TipoImplemento);

            // The identity order is implement type, then activity. A null restore means the
            // pairing does not exist.
            var tipoImplementoAtividade = await repositorioTipoImplementoAtividade.Restaurar(new IdentidadeTipoImplementoAtividade(identidadeTipoImplemento, identidadeAtividade), cancellationToken).NoSync();

            if (tipoImplementoAtividade == null)
            {
                return Resultado.Evento(new TipoImplementoAtividadeNaoEncontrado(request.TipoImplemento, request.Atividade));
            }

            var eventos = tipoImplementoAtividade.DefinirRecomendacaoTipoImplemento(request.RecomendacaoTipoImplemento);

            // An unchanged recommendation yields an empty result and skips persistence entirely,
            // so repeating the same text produces no event.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // The save happens only after Begin completes. If Salvar throws, Commit is skipped
                // and the exception propagates out of the using block.
                await unitOfWork.Begin().NoSync();
                await repositorioTipoImplementoAtividade.Salvar(tipoImplementoAtividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event is built from the request's raw ids and text, not read back from the
            // aggregate.
            return Resultado.Evento(new RecomendacaoTipoImplementoAlterada(request.TipoImplemento, request.Atividade, request.RecomendacaoTipoImplemento));
        }
    }
}
