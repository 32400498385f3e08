/*
 * Handles a rename command for a ProdutoAplicacao. It loads the aggregate by identity and asks it
 * to change its name. It persists the aggregate inside a unit of work only when the name really
 * changed and is not already taken. Each exit returns the events for the caller: not found,
 * duplicate name, name changed, or Resultado.NenhumEvento when the aggregate reports no change.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ProdutosAplicacao
{
    [Injectable(typeof(CommandHandler<AlterarNomeProdutoAplicacao>))]
    internal sealed class CasoUsoAlterarNomeProdutoAplicacao : CommandHandler<AlterarNomeProdutoAplicacao>
    {
        private readonly RepositorioProdutoAplicacao repositorioProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoAlterarNomeProdutoAplicacao(RepositorioProdutoAplicacao repositorioProdutoAplicacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioProdutoAplicacao = repositorioProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeProdutoAplicacao request, CancellationToken cancellationToken)
        {
            // Restaurar yields null for an unknown identity, which ends the command with
            // ProdutoAplicacaoNaoEncontrado and nothing written.
            ProdutoAplicacao produtoAplicacao = await repositorioProdutoAplicacao.Restaurar(new IdentidadeProdutoAplicacao(request.Identidade), cancellationToken).NoSync();
            if (produtoAplicacao == null)
                return Resultado.Evento(new ProdutoAplicacaoNaoEncontrado(request.Identidade));
            var novoNome = new NomeEntidade(request.NovoNome);
            // AlterarNome changes the in-memory aggregate. The no-change check below runs before
            // NomeExiste, so a request that repeats the current name stops with no event before it
            // reaches the duplicate lookup.
            DomainEventCollection eventos = produtoAplicacao.AlterarNome(novoNome);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;
            // When the name is taken, the method returns before the unit of work is created, so
            // the renamed aggregate is never saved.
            if (await repositorioProdutoAplicacao.NomeExiste(novoNome, cancellationToken).NoSync())
                return Resultado.Evento(new NomeProdutoAplicacaoJaExiste(novoNome.Valor));
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Salvar runs on the unit of work's context. If Salvar throws, Commit is skipped
                // and the using block still disposes the unit of work.
                await unitOfWork.Begin().NoSync();
                await repositorioProdutoAplicacao.Salvar(produtoAplicacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new NomeProdutoAplicacaoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
