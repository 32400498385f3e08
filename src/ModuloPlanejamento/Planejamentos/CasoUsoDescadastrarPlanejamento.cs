/*
 * Removes a planning only when nothing references it. The handler restores the aggregate, asks the
 * bus for a reference count, and stops with an error event when the count is positive. Otherwise
 * it removes the planning inside a unit of work. A missing planning and a referenced planning each
 * return one event and write nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Planejamentos
{
    internal sealed class CasoUsoDescadastrarPlanejamento : CommandHandler<DescadastrarPlanejamento>
    {
        private readonly Bus bus;

        private readonly RepositorioPlanejamento repositorioPlanejamento;

        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarPlanejamento(Bus bus, RepositorioPlanejamento repositorioPlanejamento,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioPlanejamento = repositorioPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarPlanejamento request,
            CancellationToken cancellationToken)
        {
            var identidade = new IdentidadePlanejamento(request.Identidade);

            var planejamento = await repositorioPlanejamento
                .Restaurar(identidade, cancellationToken).NoSync();

            if (planejamento is null) 
                return Resultado.Evento(new PlanejamentoNaoEncontrado(request.Identidade));

            // The count is queried only after the planning is known to exist, so an unknown
            // identity never triggers the query.
            var referenciasPlanejamento = await CalcularReferenciasPlanejamento(identidade, cancellationToken).NoSync();

            // Any positive Total blocks removal. For example, a total of 1 returns
            // NaoPermitidoDescadastrarPlanejamentoComSubordinados, while 0 continues to removal.
            if(referenciasPlanejamento.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarPlanejamentoComSubordinados(identidade.Valor));
            }

            // Remover runs in the unit of work's Context after Begin. Commit is reached only if
            // removal does not throw.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioPlanejamento.Remover(planejamento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new PlanejamentoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Returns the bus task directly without awaiting it. The caller awaits it and reads only
        /// Total.
        /// </summary>
        private Task<SomaReferenciasPlanejamento> CalcularReferenciasPlanejamento(IdentidadePlanejamento identidade, CancellationToken cancellationToken)
        {
            return bus.Send<SomaReferenciasPlanejamento>(
                        new ObterSomaReferenciasPlanejamento(identidade.Valor), cancellationToken);
        }
    }
}
