/*
 * Changes an application product section's width and X/Y offset. The handler restores the section
 * aggregate by identity and asks it to apply both changes. It persists the aggregate only if at
 * least one change took effect, inside a unit of work that is begun, saved to and then committed.
 * The result is a not-found event, an empty result, or one configuration-changed event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Utilities;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao
{
    internal sealed class CasoUsoAlterarConfiguracaoSecaoProdutoAplicacao :
        CommandHandler<AlterarConfiguracaoSecaoProdutoAplicacao>
    {
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarConfiguracaoSecaoProdutoAplicacao(
            RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao,
            UnitOfWorkFactory unitOfWorkFactory
            )
        {
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarConfiguracaoSecaoProdutoAplicacao request,
            CancellationToken cancellationToken
            )
        {
            // A missing section yields null. It is answered with a not-found event before any unit
            // of work is opened.
            var secaoProdutoAplicacao = await repositorioSecaoProdutoAplicacao
                .Restaurar(new IdentidadeSecaoProdutoAplicacao(request.Identidade), cancellationToken)
                .NoSync();

            if (secaoProdutoAplicacao is null)
                return Resultado.Evento(new SecaoProdutoAplicacaoNaoEncontrada(request.Identidade));

            var eventos = secaoProdutoAplicacao
                .AlterarLargura(new Metre(request.NovaLargura));
            // Width and offset are both applied unconditionally.
            var eventosDeslocamento = secaoProdutoAplicacao.AlterarDeslocamentoSecao(request.NovoDeslocamentoX, request.NovoDeslocamentoY);

            // Nothing is saved only when both calls return the no-change event. A new width with
            // unchanged offsets, for instance, still proceeds to the save.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>() && eventosDeslocamento.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Salvar needs the unit's Context, so Begin must run first. An exception from Salvar
            // skips Commit, while the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSecaoProdutoAplicacao.Salvar(secaoProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the request's raw width and offsets instead of anything read back
            // from the aggregate or from the mutation events.
            return Resultado.Evento(new ConfiguracaoSecaoProdutoAplicacaoAlterado(
                    request.Identidade,
                    request.NovaLargura,
                    request.NovoDeslocamentoX,
                    request.NovoDeslocamentoY
                    ));
        }
    }
}
