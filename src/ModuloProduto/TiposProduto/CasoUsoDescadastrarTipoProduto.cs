/*
 * Removes a product type, but only when nothing still refers to it. After loading the aggregate,
 * it sends ObterSomaReferenciasTipoProduto through the bus and refuses removal when the reported
 * total is above zero. Otherwise it removes the aggregate inside a unit of work and returns
 * TipoProdutoDescadastrado. A missing product type yields TipoProdutoNaoEncontrado.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoTipoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.TiposProduto
{
    using UnitOfWorkFactory = Solribex.Domain.Application.UnitOfWorkFactory;

    internal sealed class CasoUsoDescadastrarTipoProduto : CommandHandler<DescadastrarTipoProduto>
    {
        private readonly Bus bus;
        private readonly RepositorioTipoProduto repositorioTipoProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarTipoProduto(Bus bus, RepositorioTipoProduto repositorioTipoProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioTipoProduto = repositorioTipoProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarTipoProduto request, CancellationToken cancellationToken)
        {
            // The identity is built once and reused for loading, for the reference query and for
            // the refusal event.
            var identidade = new IdentidadeTipoProduto(request.Identidade);
            var tipoProduto = await repositorioTipoProduto.Restaurar(identidade, cancellationToken).NoSync();
            if (tipoProduto == null)
                return Resultado.Evento(new TipoProdutoNaoEncontrado(request.Identidade));

            // References are counted only after the product type is known to exist, so an unknown
            // identity never triggers the bus query.
            var referenciasTipoProduto = await CalcularReferenciasTipoProduto(identidade, cancellationToken).NoSync();
            // Any positive total blocks removal. For example, a total of 1 returns
            // NaoPermitidoDescadastrarTipoProdutoComSubordinados, while a total of 0 proceeds to
            // removal.
            if (referenciasTipoProduto.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarTipoProdutoComSubordinados(identidade.Valor));

            // The reference total is read before Begin, outside this unit of work. Only Remover
            // runs within it, and Commit follows only if Remover completes.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTipoProduto.Remover(tipoProduto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoProdutoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Delegates the counting to whatever handles ObterSomaReferenciasTipoProduto on the bus.
        /// It passes the raw identity value and the caller's cancellation token.
        /// </summary>
        private Task<SomaReferenciasTipoProduto> CalcularReferenciasTipoProduto(IdentidadeTipoProduto identidade, CancellationToken cancellationToken)
            => bus.Send(new ObterSomaReferenciasTipoProduto(identidade.Valor), cancellationToken);
    }
}
