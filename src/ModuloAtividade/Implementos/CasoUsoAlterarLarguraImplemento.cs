/*
 * Changes an implement's width by loading the aggregate, applying the new value and saving only
 * when the aggregate reports a real change. The result is a not-found event, no events, or a
 * width-changed event.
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
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
    internal sealed class CasoUsoAlterarLarguraImplemento
        : CommandHandler<AlterarLarguraImplemento>
    {
        private readonly RepositorioImplemento repositorioImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarLarguraImplemento(
            RepositorioImplemento repositorioImplemento,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioImplemento = repositorioImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarLarguraImplemento request, CancellationToken cancellationToken)
        {
            var implemento = await repositorioImplemento.Restaurar(new IdentidadeImplemento(request.Identidade), cancellationToken)
                .NoSync();

            if (implemento is null)
                return Resultado.Evento(new ImplementoNaoEncontrado(request.Identidade));

            // A missing width stays null instead of becoming zero, so the aggregate receives no
            // width value at all; for example, 2.5 becomes a Metre of 2.5.
            var larguraImplemento = request.Largura.HasValue ? new Metre(request.Largura.Value) : (Metre?)null;
            var eventos = implemento.AlterarLargura(larguraImplemento);

            // The aggregate's own events are used only to detect a no-op; they are not returned,
            // and the success event below is built separately.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Saving goes through the unit of work's context, so Begin must run first and
                // Commit after.
                await repositorioImplemento.Salvar(implemento, unitOfWork.Context)
                    .NoSync();
                unitOfWork.Commit();
            }
            // The event carries the raw float from the request, not the converted Metre.
            return Resultado.Evento(new LarguraImplementoAlterada(request.Identidade, request.Largura));
        }
    }
}
