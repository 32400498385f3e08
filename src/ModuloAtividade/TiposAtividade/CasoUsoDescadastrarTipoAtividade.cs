/*
 * Removes an activity type only when nothing references it. The handler restores the aggregate by
 * id and returns a not-found event if it is absent. It then sends
 * ObterSomaReferenciasTipoAtividade over the bus to get the reference total. A positive total
 * blocks the removal. Otherwise the aggregate is removed inside a unit of work and
 * TipoAtividadeDescadastrada is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposAtividade
{
    internal sealed class CasoUsoDescadastrarTipoAtividade : CommandHandler<DescadastrarTipoAtividade>
    {
        /// <summary>
        /// The bus is used only to query reference counts held elsewhere, through
        /// CalcularReferenciasTipoAtividade.
        /// </summary>
        private readonly Bus bus;
        private readonly RepositorioTipoAtividade repositorioTipoAtividade;
        private readonly UnitOfWorkFactory                  unitOfWorkFactory;

        public CasoUsoDescadastrarTipoAtividade(
            Bus bus,
            RepositorioTipoAtividade repositorioTipoAtividade,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.bus                           = bus;
            this.repositorioTipoAtividade = repositorioTipoAtividade;
            this.unitOfWorkFactory             = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoAtividade request,
                                                            CancellationToken                   cancellationToken)
        {
            var identidade = new IdentidadeTipoAtividade(request.Identidade);

            TipoAtividade tipoAtividade = await repositorioTipoAtividade
               .Restaurar(
                    identidade,
                    cancellationToken
                ).NoSync();

            // The existence check comes before the reference query, so a missing id never triggers
            // a bus request.
            if (tipoAtividade == null)
                return Resultado.Evento(new TipoAtividadeNaoEncontrada(request.Identidade));

            // The reference total is fetched before the unit of work begins, so the count and the
            // removal are separate steps.
            var referenciasTipoAtividade = await CalcularReferenciasTipoAtividade(identidade,
                                                                                    cancellationToken).NoSync();

            // Any total above zero, for example 3, refuses the removal with the id. Only a total
            // of exactly 0 goes on to Remover.
            if (referenciasTipoAtividade.Total > 0L)
            {
                return Resultado.Evento(
                    new NaoPermitidoDescadastrarTipoAtividadeComSubordinados(
                        identidade.Valor
                    )
                );
            }

            // The restored aggregate is passed to Remover inside the unit of work, and Begin must
            // come first so Context is available.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoAtividade.Remover(
                    tipoAtividade,
                    unitOfWork.Context
                ).NoSync();

                unitOfWork.Commit();
            }
            
            // The event carries only the raw requested id.
            return Resultado.Evento(
                new TipoAtividadeDescadastrada(
                    request.Identidade
                )
            );
        }
        
        /// <summary>
        /// Wraps the raw id in the query message and returns the bus task directly, without
        /// awaiting it here.
        /// </summary>
        private Task<SomaReferenciasTipoAtividade> CalcularReferenciasTipoAtividade(IdentidadeTipoAtividade identidade,
                                                                                 CancellationToken cancellationToken)
        {
            return bus.Send<SomaReferenciasTipoAtividade>(
                new ObterSomaReferenciasTipoAtividade(
                    identidade.Valor
                ),
                cancellationToken
            );
        }
    }
}
