/*
 * Renames a product type: it loads the aggregate, applies the new name in memory, and stops early
 * if the type is missing, the name is unchanged or the name is already taken. Only after these
 * checks does it open a unit of work to persist the aggregate and report the rename as an event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Eventos;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoTipoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.TiposProduto
{
    sealed class CasoUsoAlterarNomeTipoProduto : CommandHandler<AlterarNomeTipoProduto>
    {
        private readonly RepositorioTipoProduto repositorioTipoProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoProduto(RepositorioTipoProduto repositorioTipoProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoProduto = repositorioTipoProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoProduto request, CancellationToken cancellationToken)
        {
            var tipoProduto = await repositorioTipoProduto.Restaurar(new IdentidadeTipoProduto(request.Identidade), cancellationToken).NoSync();
            // A missing product type is reported as an event rather than an exception, and nothing
            // else runs.
            if (tipoProduto == null) return Resultado.Evento(new TipoProdutoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            // The rename is applied to the loaded aggregate before any duplicate check, so on the
            // early returns below the in-memory aggregate is changed but never saved.
            var eventos = tipoProduto.AlterarNome(nomeEntidade);
            // The unchanged-name check comes before the duplicate check, so resubmitting the
            // current name returns no event instead of reaching the duplicate-name check.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            if (await repositorioTipoProduto.NomeExiste(nomeEntidade, cancellationToken).NoSync()) return Resultado.Evento(new NomeTipoProdutoJaExiste(nomeEntidade.Valor));

            // Saving happens inside a unit of work that is begun, given to the repository through
            // its context, then committed, and disposed by the using block.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTipoProduto.Salvar(tipoProduto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event carries the raw request values, not the values read back from the
            // aggregate.
            return Resultado.Evento(new NomeTipoProdutoAlterado(request.Identidade,request.NovoNome));
        }
    }
}
