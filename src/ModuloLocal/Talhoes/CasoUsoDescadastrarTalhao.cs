/*
 * Removes a plot (talhao) after checking that nothing still depends on it. The handler restores
 * the plot by identity and returns a not-found event if it is absent. It then sends a query on the
 * bus to total the plot's references. Any positive total blocks the removal. Otherwise the plot is
 * removed inside a unit of work and a removal event is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

// ReSharper disable ConvertIfStatementToNullCoalescingAssignment

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes
{
    internal sealed class CasoUsoDescadastrarTalhao :
        CommandHandler<DescadastrarTalhao>
    {
        private readonly Bus bus;
        private readonly RepositorioTalhao repositorioTalhao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTalhao(
            Bus bus,
            RepositorioTalhao repositorioTalhao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTalhao = repositorioTalhao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTalhao request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeTalhao(request.Identidade);

            var talhao = await repositorioTalhao.Restaurar(identidade, cancellationToken).NoSync();

            // Missing plots end here, before any reference query is sent.
            if (talhao == null) return Resultado.Evento(new TalhaoNaoEncontrado(request.Identidade));

            var referenciasTalhao = await CalcularReferenciasTalhao(identidade, cancellationToken).NoSync();

            // Any positive total refuses removal; a total of 1 is enough. A total of 0 lets the
            // removal proceed.
            if (referenciasTalhao.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarTalhaoComSubordinados(identidade.Valor));

            // The unit of work is opened only after the reference check, so refused requests never
            // start a transaction.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Remover writes through the unit's Context, so Begin must come first; Commit is
                // skipped if Remover throws.
                await repositorioTalhao.Remover(talhao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TalhaoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// The reference sum comes from whichever handler the bus routes ObterSomaReferenciasTalhao
        /// to, using the plot's raw identity value.
        /// </summary>
        private Task<SomaReferenciasTalhao> CalcularReferenciasTalhao(IdentidadeTalhao identidade, CancellationToken cancellationToken) =>
            bus.Send(new ObterSomaReferenciasTalhao(identidade.Valor), cancellationToken);
    }
}
