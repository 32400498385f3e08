/*
 * Handles the command that replaces a recipe's items. It loads the recipe aggregate by the
 * request's identity and maps each requested product and concentration into an ItemReceita. It
 * then asks the aggregate to apply the new list. Only when the aggregate reports a change is the
 * recipe saved inside a unit of work, and an event echoing the requested items is returned. A
 * missing recipe yields a not-found event, and an unchanged list yields no events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Receitas
{
    using UnitOfWorkFactory = Solribex.Domain.Application.UnitOfWorkFactory;

    internal sealed class CasoUsoAlterarItemsReceita : CommandHandler<AlterarItemsReceita>
    {
        private readonly RepositorioReceita repositorioReceita;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarItemsReceita(RepositorioReceita repositorioReceita, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarItemsReceita request, CancellationToken cancellationToken)
        {
            // A null result from Restaurar means no recipe has that identity, so the handler
            // answers with ReceitaNaoEncontrada and touches nothing else.
            var receita = await repositorioReceita.Restaurar(new IdentidadeReceita(request.Identidade), cancellationToken).NoSync();
            if (receita == null)
                return Resultado.Evento(new ReceitaNaoEncontrada(request.Identidade));

            // A null NovosItems is treated as empty, so the aggregate receives zero items instead
            // of the mapping failing. Each concentration is wrapped in a Porcentagem value.
            var itemsReceita = request
                .NovosItems
                .OrEmptyIfNull()
                .Select(x => new ItemReceita(new IdentidadeProduto(x.Produto.Identidade), new Porcentagem(x.Concentracao)))
                .ToArray();

            // The events returned by the aggregate are only inspected here. They are never passed
            // back to the caller.
            var eventos = receita.AlterarItems(itemsReceita);

            // If the aggregate reports no change, nothing is saved and an empty result is
            // returned, so an unchanged item list never opens a unit of work.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin runs before Salvar uses the context, and Commit is reached only if Salvar
            // completes. An exception skips Commit, while the using block still disposes the unit
            // of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceita.Salvar(receita, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event is rebuilt from the request rather than from the aggregate. It
            // reapplies the same null-to-empty rule, so it mirrors exactly what was passed to
            // AlterarItems.
            return
                Resultado.Evento(new ItemsReceitaAlterado(request.Identidade, request.NovosItems
                    .OrEmptyIfNull().Select(x => new ItemReceitaReceitaAlterado(x.Produto.Identidade, x.Concentracao)).ToArray()))
                ;
        }
    }
}
