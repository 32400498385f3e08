/*
 * Handles renaming a recipe. It loads the aggregate and asks it to apply the new name. Only if
 * that changes something does it check that no recipe already uses the name, and then it saves
 * inside a unit of work. The possible outcomes are a not-found event, no events for an unchanged
 * name, a name-taken event, or NomeReceitaAlterado on success.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Receitas
{
    using UnitOfWorkFactory = Solribex.Domain.Application.UnitOfWorkFactory;

    internal sealed class CasoUsoAlterarNomeReceita : CommandHandler<AlterarNomeReceita>
    {
        private readonly RepositorioReceita repositorioReceita;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeReceita(RepositorioReceita repositorioReceita, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeReceita request, CancellationToken cancellationToken)
        {
            var receita = await repositorioReceita.Restaurar(new IdentidadeReceita(request.Identidade), cancellationToken).NoSync();
            if (receita == null)
                return Resultado.Evento(new ReceitaNaoEncontrada(request.Identidade));

            // The raw name is wrapped once, and the same NomeEntidade is used for the aggregate,
            // the uniqueness query and the conflict event.
            var nomeEntidade = new NomeEntidade(request.NovoNome);
            var eventos = receita.AlterarNome(nomeEntidade);

            // An unchanged name returns before the uniqueness query, so renaming a recipe to its
            // current name is never reported as a duplicate of itself.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // This check runs after AlterarNome has already changed the in-memory aggregate. On a
            // conflict the handler returns without calling Salvar, so the rename is not persisted.
            var nomeEncontrado = await repositorioReceita.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeEncontrado)
                return Resultado.Evento(new NomeReceitaJaExiste(nomeEntidade.Valor));

            // Commit is reached only when Salvar completes without throwing.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceita.Salvar(receita, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeReceitaAlterado(request.Identidade, request.NovoNome));
        }
    }
}
