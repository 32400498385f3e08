/*
 * Handles the command that removes a recipe from a mission. It builds the mission identity from
 * order, operation and plot and pairs it with the recipe identity to restore the recipe-mission
 * record. It removes that record inside a unit of work and returns an event describing what was
 * removed. A missing record yields ReceitaMissaoNaoEncontrada, and nothing is written.
 */
#region Usings
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoReceitaMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
#endregion

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.ReceitasMissao
{
    /// <summary>
    /// Caso de Uso do comando DescadastrarReceitaMissao.
    /// </summary>
    internal sealed class CasoUsoDescadastrarReceitaMissao
        : CommandHandler<DescadastrarReceitaMissao>
    {
        #region Construtores

        public CasoUsoDescadastrarReceitaMissao(Bus bus, RepositorioReceitaMissao repositorioReceitaMissao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioReceitaMissao = repositorioReceitaMissao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        #endregion

        #region Bus, RepositorioReceitaMissao, UnitOfWorkFactory, Handle

        private readonly Bus bus;
        private readonly RepositorioReceitaMissao repositorioReceitaMissao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(DescadastrarReceitaMissao request, CancellationToken cancellationToken)
        {
            // The record is keyed by both recipe and mission, so the same recipe identity with a
            // different plot identity forms a different key.
            var identidadeMissao = new IdentidadeMissao(
                new IdentidadeContratoOperacional(
                    new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                    new IdentidadeOperacao(request.IdentidadeOperacao)),
                new IdentidadeTalhao(request.IdentidadeTalhao));

            var identidade = new IdentidadeReceita(request.IdentidadeReceita);

            var receitaMissao = await repositorioReceitaMissao.Restaurar(new IdentidadeReceitaMissao(identidade, identidadeMissao), cancellationToken).NoSync();
            // A null restore result ends the handler with ReceitaMissaoNaoEncontrada, echoing all
            // four request identifiers.
            if (receitaMissao == null)
            {
                return Resultado
                    .Evento(new ReceitaMissaoNaoEncontrada(
                        request.IdentidadeReceita,
                        request.IdentidadeOrdemServico,
                        request.IdentidadeOperacao,
                        request.IdentidadeTalhao));
            }

            // Unlike the mission handlers, there is no no-change check here: a record that was
            // restored always goes to Remover.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Remover works through the unit of work's context, and Commit is reached only if
                // Begin and Remover complete without throwing.
                await repositorioReceitaMissao.Remover(receitaMissao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event is built from the removed object still held in memory. The
            // null-conditional reads give null for NumeroControlador, Dosagem or TotalProduto when
            // they are absent, so a record lacking any of them still produces the event.
            return Resultado.Evento(new ReceitaMissaoDescadastrada(
                request.IdentidadeReceita,
                request.IdentidadeOrdemServico,
                request.IdentidadeOperacao,
                request.IdentidadeTalhao,
                receitaMissao.NumeroControlador?.Valor,
                receitaMissao.Dosagem?.Valor,
                receitaMissao.TotalProduto?.Valor));
        }

        #endregion
    }
}
