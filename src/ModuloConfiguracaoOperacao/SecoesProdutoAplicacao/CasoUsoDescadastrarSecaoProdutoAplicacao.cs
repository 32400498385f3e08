/*
 * Removes an application product section by identity. The handler restores the aggregate and
 * returns a not-found event if it is absent. Otherwise it removes the section inside a unit of
 * work and reports a deregistered event describing what was removed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Utilities;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao
{
    internal sealed class CasoUsoDescadastrarSecaoProdutoAplicacao :
        CommandHandler<DescadastrarSecaoProdutoAplicacao>
    {
        private readonly Bus bus;
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarSecaoProdutoAplicacao(
            Bus bus,
            RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao,
            UnitOfWorkFactory unitOfWorkFactory
            )
        {
            this.bus = bus;
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            DescadastrarSecaoProdutoAplicacao request,
            CancellationToken cancellationToken
            )
        {
            var identidade = new IdentidadeSecaoProdutoAplicacao(
                request.Identidade
                );

            var secaoProdutoAplicacao = await repositorioSecaoProdutoAplicacao
                .Restaurar(
                    identidade,
                    cancellationToken
                    )
                .NoSync();

            // An unknown identity returns the not-found event without creating a unit of work.
            if (secaoProdutoAplicacao is null)
                return Resultado.Evento(new SecaoProdutoAplicacaoNaoEncontrada(request.Identidade));

            // Begin comes first because Remover uses the unit's Context. If Remover throws, Commit
            // is skipped and the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSecaoProdutoAplicacao.Remover(
                    secaoProdutoAplicacao,
                    unitOfWork.Context
                    ).NoSync();

                unitOfWork.Commit();
            }

            // The parent product, name, offsets and width in the event come from the aggregate
            // instance restored above. That instance stays readable in memory after Remover has
            // run. Largura is passed as its Value.
            return Resultado.Evento(new SecaoProdutoAplicacaoDescadastrada(
                    request.Identidade,
                    secaoProdutoAplicacao.ProdutoAplicacao.Valor,
                    secaoProdutoAplicacao.Nome.Valor,
                    secaoProdutoAplicacao.DeslocamentoX,
                    secaoProdutoAplicacao.DeslocamentoY,
                    secaoProdutoAplicacao.Largura.Value
                    ));
        }
    }
}
