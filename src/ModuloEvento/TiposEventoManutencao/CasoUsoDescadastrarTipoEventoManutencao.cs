/*
 * Deregisters a maintenance event type only when it exists and nothing refers to it. The aggregate
 * is restored first, and then a reference-count query is sent through the bus. Only a zero total
 * lets the removal run inside a unit of work, and each refusal is returned as an event without
 * changing anything.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoManutencao
{
    internal sealed class CasoUsoDescadastrarTipoEventoManutencao : CommandHandler<DescadastrarTipoEventoManutencao>
    {
        private readonly Bus bus;

        private readonly RepositorioTipoEventoManutencao repositorioTipoEventoManutencao;

        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTipoEventoManutencao(Bus bus,
            RepositorioTipoEventoManutencao repositorioTipoEventoManutencao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTipoEventoManutencao = repositorioTipoEventoManutencao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoEventoManutencao request,
            CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTipoEventoManutencao(request.Identidade);

            var tipoEvento = await repositorioTipoEventoManutencao.Restaurar(identidade, cancellationToken).NoSync();

            // An unknown identity ends here with a not-found event, before any reference query is
            // sent.
            if (tipoEvento is null)
                return Resultado.Evento(new TipoEventoManutencaoNaoEncontrado(request.Identidade));

            var referenciasTipoEventoManutencao = await CalcularReferenciasTipoEventoManutencao(identidade,
                cancellationToken).NoSync();
            // Any positive total blocks removal: a total of 3 returns the not-permitted event,
            // while a total of 0 continues to the delete.
            if (referenciasTipoEventoManutencao.Total > 0)
                return Resultado.Evento(
                    new NaoPermitidoDescadastrarTipoEventoManutencaoComSubordinados(identidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Remove receives the restored aggregate, not just its identity, and runs with the
                // unit of work's context before Commit is called.
                await repositorioTipoEventoManutencao.Remover(tipoEvento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoEventoManutencaoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Sends the reference query through the bus and hands back its task without awaiting it,
        /// so the caller's await receives the SomaReferenciasTipoEventoManutencao result.
        /// </summary>
        private Task<SomaReferenciasTipoEventoManutencao> CalcularReferenciasTipoEventoManutencao(
            IdentidadeTipoEventoManutencao identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasTipoEventoManutencao(identidade.Valor), cancellationToken);
        }
    }
}
