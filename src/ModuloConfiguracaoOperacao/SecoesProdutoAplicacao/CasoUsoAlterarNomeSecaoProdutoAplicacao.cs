/*
 * Renames an application product section. The handler restores the section and applies the new
 * name through the aggregate. It stops early if the aggregate reports no change, or if the
 * repository says the name is already in use. Otherwise it saves inside a unit of work and returns
 * a name-changed event.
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
using Solribex.Utilities;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao
{
    internal sealed class CasoUsoAlterarNomeSecaoProdutoAplicacao :
        CommandHandler<AlterarNomeSecaoProdutoAplicacao>
    {
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeSecaoProdutoAplicacao(
            RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao,
            UnitOfWorkFactory unitOfWorkFactory
            )
        {
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarNomeSecaoProdutoAplicacao request,
            CancellationToken cancellationToken
            )
        {
            var secaoProdutoAplicacao = await repositorioSecaoProdutoAplicacao
                .Restaurar(new IdentidadeSecaoProdutoAplicacao(request.Identidade), cancellationToken)
                .NoSync();

            if (secaoProdutoAplicacao is null)
                return Resultado.Evento(new SecaoProdutoAplicacaoNaoEncontrada(request.Identidade));

            // The request string is wrapped once. The same NomeEntidade goes to the aggregate and
            // to the uniqueness lookup.
            var novoNome = new NomeEntidade(request.NovoNome);
            var eventos = secaoProdutoAplicacao.AlterarNome(novoNome);

            // This check runs before the uniqueness lookup. So a request carrying the section's
            // current name ends with no events and no name query.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The aggregate already holds the new name in memory at this point. Returning the
            // duplicate-name event here leaves the stored section untouched, because Salvar is
            // never reached.
            if (await repositorioSecaoProdutoAplicacao
                .NomeExiste(novoNome, cancellationToken)
                .NoSync()
                )
                return Resultado.Evento(new NomeSecaoProdutoAplicacaoJaExiste(novoNome.Valor));

            // Begin precedes Salvar because the save uses the unit's Context. A failing Salvar
            // skips Commit, and disposal still runs.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSecaoProdutoAplicacao.Salvar(secaoProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event carries the raw request string, not the wrapped NomeEntidade.
            return Resultado.Evento(new NomeSecaoProdutoAplicacaoAlterado(
                    request.Identidade,
                    request.NovoNome
                    ));
        }
    }
}
