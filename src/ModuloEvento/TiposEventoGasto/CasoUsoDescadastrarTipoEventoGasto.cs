/*
 * Deletes an expense event type, guarded by a reference count fetched over the bus. The type is
 * restored first, then the count is checked, and removal runs in its own unit of work. Each
 * refusal (an unknown type or existing references) comes back as one event instead of an
 * exception.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoGasto
{
    internal sealed class CasoUsoDescadastrarTipoEventoGasto
        : CommandHandler<DescadastrarTipoEventoGasto>
    {
        private readonly Bus bus;
        private readonly RepositorioTipoEventoGasto repositorioTipoEventoGasto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTipoEventoGasto(Bus bus, RepositorioTipoEventoGasto repositorioTipoEventoGasto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTipoEventoGasto = repositorioTipoEventoGasto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(DescadastrarTipoEventoGasto request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTipoEventoGasto(request.Identidade);
            
            var tipoEvento = await repositorioTipoEventoGasto.Restaurar(identidade, cancellationToken).NoSync();

            // An unknown identity stops here, before any query is sent on the bus.
            if (tipoEvento == null) return Resultado.Evento(new TipoEventoGastoNaoEncontrado(request.Identidade));

            var referenciasTipoEventoGasto = await CalcularReferenciasTipoEventoGasto(identidade, cancellationToken).NoSync();

            // Total is the sum returned by the reference query; for example, 1 is enough to
            // refuse, while 0 lets the deletion proceed.
            if(referenciasTipoEventoGasto.Total > 0) return Resultado.Evento(
                    new NaoPermitidoDescadastrarTipoEventoGastoComSubordinados(identidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoGasto.Remover(tipoEvento, unitOfWork.Context).NoSync();

                // Commit follows Remover only when Remover completes; a throw skips Commit.
                unitOfWork.Commit();
            }

            // The confirmation echoes the request's identity rather than reading it from the
            // removed aggregate.
            return Resultado.Evento(new TipoEventoGastoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Builds the reference query from the identity's raw value; the caller awaits the returned
        /// task.
        /// </summary>
        private Task<SomaReferenciasTipoEventoGasto> CalcularReferenciasTipoEventoGasto(IdentidadeTipoEventoGasto identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasTipoEventoGasto(identidade.Valor), cancellationToken);
        }
    }
}
