/*
 * Removes an alarm event type, but only when nothing refers to it. It restores the type, asks the
 * bus for a sum of its references, and deletes the type inside a unit of work only if that sum is
 * zero. A missing type or any remaining reference is reported as an event, and nothing is removed.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoAlarme;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoAlarme
{
    internal sealed class CasoUsoDescadastrarTipoEventoAlarme
        : CommandHandler<DescadastrarTipoEventoAlarme>
    {
        private readonly Bus bus;
        private readonly RepositorioTipoEventoAlarme repositorioTipoEventoAlarme;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTipoEventoAlarme(Bus bus, RepositorioTipoEventoAlarme repositorioTipoEventoAlarme, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTipoEventoAlarme = repositorioTipoEventoAlarme;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(DescadastrarTipoEventoAlarme request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTipoEventoAlarme(request.Identidade);

            var tipoEvento = await repositorioTipoEventoAlarme.Restaurar(identidade, cancellationToken).NoSync();

            if (tipoEvento == null) return Resultado.Evento(new TipoEventoAlarmeNaoEncontrado(request.Identidade));

            // References are counted only after the type is found, so an unknown identity gets the
            // not-found event without a reference query.
            var referenciasTipoEventoAlarme = await CalcularReferenciasTipoEventoAlarme(identidade, cancellationToken).NoSync();

            // Any positive Total blocks removal: a Total of 3 returns the not-allowed event and
            // the unit of work is never opened, while only 0 falls through.
            if (referenciasTipoEventoAlarme.Total > 0) return Resultado.Evento(
                    new NaoPermitidoDescadastrarTipoEventoAlarmeComSubordinados(identidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Remover gets the restored aggregate, not just the identity, together with the
                // unit of work's context.
                await repositorioTipoEventoAlarme.Remover(tipoEvento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoEventoAlarmeDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Returns the bus task directly without awaiting, so the caller's await both waits for the
        /// query and receives its SomaReferenciasTipoEventoAlarme.
        /// </summary>
        private Task<SomaReferenciasTipoEventoAlarme> CalcularReferenciasTipoEventoAlarme(IdentidadeTipoEventoAlarme identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasTipoEventoAlarme(identidade.Valor), cancellationToken);
        }
    }
}
