/*
 * Handles AlterarUnidadeProduto by restoring the product and asking the aggregate to apply the new
 * unit. It saves the product in a unit of work only when the aggregate does not report
 * NenhumaAlteracaoFoiRealizada, then returns UnidadeProdutoAlterado. Unlike the name change there
 * is no uniqueness lookup, so the only early exits are a missing product and an unchanged unit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Produtos
{
    internal sealed class CasoUsoAlterarUnidadeProduto : CommandHandler<AlterarUnidadeProduto>
    {
        private readonly RepositorioProduto repositorioProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarUnidadeProduto(RepositorioProduto repositorioProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioProduto = repositorioProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarUnidadeProduto request, CancellationToken cancellationToken)
        {
            Produto produto = await repositorioProduto
                .Restaurar(new IdentidadeProduto(request.Identidade), cancellationToken)
                .NoSync();

            if (produto == null) return Resultado
                .Evento(new ProdutoNaoEncontrado(request.Identidade));

            // The request's raw unit is wrapped in UnidadeProduto before it reaches the aggregate.
            // The collection it returns is only inspected for NenhumaAlteracaoFoiRealizada and is
            // otherwise discarded.
            DomainEventCollection eventos = produto
                .AlterarUnidade(new UnidadeProduto(request.NovaUnidade));

            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin is awaited before Salvar uses unitOfWork.Context, and Commit runs only after
            // Salvar completes. If Salvar throws, the using block disposes the unit of work
            // without reaching Commit.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioProduto
                    .Salvar(produto, unitOfWork.Context)
                    .NoSync();

                unitOfWork.Commit();
            }

            // The returned event echoes request.NovaUnidade rather than a value read back from the
            // saved aggregate.
            return Resultado
                .Evento(new UnidadeProdutoAlterado(request.Identidade, request.NovaUnidade));
        }
    }
}
