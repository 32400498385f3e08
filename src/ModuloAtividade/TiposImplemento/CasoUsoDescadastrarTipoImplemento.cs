/*
 * Handles removal of a TipoImplemento. It restores the aggregate and asks, over the Bus, for the
 * total of whatever references it. It removes the aggregate inside a unit of work only when that
 * total is zero. The not-found and still-referenced cases return their own events and write
 * nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoDescadastrarTipoImplemento : CommandHandler<DescadastrarTipoImplemento>
    {
        private readonly Bus bus;
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTipoImplemento(Bus bus, RepositorioTipoImplemento repositorioTipoImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }


        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoImplemento request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTipoImplemento(request.Identidade);
            TipoImplemento tipoImplemento = await repositorioTipoImplemento.Restaurar(identidade, cancellationToken).NoSync();

            if (tipoImplemento == null)
                return Resultado.Evento(new TipoImplementoNaoEncontrado(request.Identidade));

            // The reference total is requested only after the aggregate is found, so a missing
            // identity never triggers the Bus query.
            SomaReferenciasTipoImplemento referenciasTipoImplemento = await CalcularReferenciasTipoImplemento(identidade, cancellationToken).NoSync();

            // Any positive total blocks removal: a total of 3 returns the refusal event, while 0
            // continues to Remover.
            if (referenciasTipoImplemento.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarTipoImplementoComSubordinados(identidade.Valor));
            }

            // Remover runs between Begin and Commit on the unit of work's context, and the
            // descadastrado event is built only after the using block completes.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoImplemento.Remover(tipoImplemento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoImplementoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Sends ObterSomaReferenciasTipoImplemento with the raw identity value and returns the Bus
        /// task unawaited, so the caller awaits the reply.
        /// </summary>
        private Task<SomaReferenciasTipoImplemento> CalcularReferenciasTipoImplemento(IdentidadeTipoImplemento identidade, CancellationToken cancellationToken)
        {

            return bus.Send<SomaReferenciasTipoImplemento>(new
                                                           ObterSomaReferenciasTipoImplemento(identidade.Valor),
                                                           cancellationToken);
        }
    }
}
