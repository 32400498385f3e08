/*
 * Removes a product category by identity, but only when nothing else still refers to it. It loads
 * the aggregate, asks over the bus for a count of references, and removes it in a unit of work
 * only when that count is zero. Each refusal is returned as an event instead of an exception.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.CategoriasProduto
{
    internal sealed class CasoUsoDescadastrarCategoriaProduto : CommandHandler<DescadastrarCategoriaProduto>
    {
        private readonly Bus bus;
        private readonly RepositorioCategoriaProduto repositorioCategoriaProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarCategoriaProduto(Bus bus, RepositorioCategoriaProduto repositorioCategoriaProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioCategoriaProduto = repositorioCategoriaProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarCategoriaProduto request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeCategoriaProduto(request.Identidade);
            var categoriaProduto = await repositorioCategoriaProduto.Restaurar(identidade, cancellationToken).NoSync();
            // A missing category ends the command here, before the bus query.
            if (categoriaProduto == null)
                return Resultado.Evento(new CategoriaProdutoNaoEncontrada(request.Identidade));

            var referenciasCategoriaProduto = await CalcularReferenciasCategoriaProduto(identidade, cancellationToken).NoSync();
            // Any positive Total blocks removal. For example, a Total of 3 returns the refusal
            // event and leaves the repository untouched; only a Total of 0 goes on.
            if (referenciasCategoriaProduto.Total > 0)
                return Resultado.Evento(new NaoPermitidoDescadastrarCategoriaProdutoComSubordinados(identidade.Valor));

            // Remover and Commit run in order in one unit of work; if Remover throws, Commit is
            // not reached.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioCategoriaProduto.Remover(categoriaProduto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new CategoriaProdutoDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Returns the bus task directly rather than awaiting it, so the caller's await receives
        /// the SomaReferenciasCategoriaProduto reply to ObterSomaReferenciasCategoriaProduto.
        /// </summary>
        private Task<SomaReferenciasCategoriaProduto> CalcularReferenciasCategoriaProduto(IdentidadeCategoriaProduto identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasCategoriaProduto(identidade.Valor), cancellationToken);
        }
    }
}
