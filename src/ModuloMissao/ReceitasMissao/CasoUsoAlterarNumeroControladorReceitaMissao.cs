/*
 * Changes the controller number configured for one recipe-mission pairing. It follows the same
 * load, apply, conditionally save, report sequence as the dosage and total-product handlers beside
 * it. The request's integers become typed identities, the aggregate is restored, and it is
 * persisted only when it signals that its state actually changed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoReceitaMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.ReceitasMissao
{
    /// <summary>
    /// Stateless apart from the repository and unit-of-work factory received at construction.
    /// </summary>
    internal sealed class CasoUsoAlterarNumeroControladorReceitaMissao : CommandHandler<AlterarNumeroControladorReceitaMissao>
    {
        private readonly RepositorioReceitaMissao repositorioReceitaMissao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroControladorReceitaMissao(
            RepositorioReceitaMissao repositorioReceitaMissao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceitaMissao = repositorioReceitaMissao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroControladorReceitaMissao request, CancellationToken cancellationToken)
        {
            // The key is composite: service order and operation form the operational contract,
            // which with the talhao identifies the mission. A wrong value in any of the four
            // fields produces the not-found branch below.
            var identidadeMissao = new IdentidadeMissao(new IdentidadeContratoOperacional(new IdentidadeOrdemServico(request.IdentidadeOrdemServico), new IdentidadeOperacao(request.IdentidadeOperacao)), new IdentidadeTalhao(request.IdentidadeTalhao));
            var identidadeReceita = new IdentidadeReceita(request.IdentidadeReceita);
            // A null from Restaurar means the pairing does not exist. That is answered with
            // ReceitaMissaoNaoEncontrada instead of an exception.
            var receitaMissao = await repositorioReceitaMissao.Restaurar(new IdentidadeReceitaMissao(identidadeReceita, identidadeMissao), cancellationToken).NoSync();
            if (receitaMissao == null)
            {
                return Resultado.Evento(new ReceitaMissaoNaoEncontrada(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao));
            }

            // A short controller number is wrapped, and an absent one becomes null. For example,
            // NovoNumeroControlador 3 yields NumeroControladorConfiguracao(3).
            var numeroControlador = request.NovoNumeroControlador.HasValue ? new NumeroControladorConfiguracao(request.NovoNumeroControlador.Value) : null;
            var eventos = receitaMissao.AlterarNumeroControlador(numeroControlador);
            // The save is skipped when the aggregate reports no change, and the caller then sees
            // an empty event list rather than a success event.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The unit of work gets the cancellation token and must be begun before its Context is
            // handed to Salvar. An exception before Commit leaves the commit unreached while
            // disposal still runs.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioReceitaMissao.Salvar(receitaMissao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The reported number is taken from the request, not read back from the aggregate.
            return Resultado.Evento(new NumeroControladorReceitaMissaoAlterado(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoNumeroControlador));
        }
    }
}
