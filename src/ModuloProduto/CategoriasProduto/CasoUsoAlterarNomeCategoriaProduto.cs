/*
 * Renames an existing product category. It loads the aggregate by identity, asks it to change its
 * name, checks that no other category already uses the new name, and only then saves it inside a
 * unit of work. Each outcome is returned as an event rather than thrown: not found, no change,
 * name taken, or renamed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.CategoriasProduto
{
    internal sealed class CasoUsoAlterarNomeCategoriaProduto : CommandHandler<AlterarNomeCategoriaProduto>
    {
        private readonly RepositorioCategoriaProduto repositorioCategoriaProduto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeCategoriaProduto(RepositorioCategoriaProduto repositorioCategoriaProduto, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioCategoriaProduto = repositorioCategoriaProduto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeCategoriaProduto request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeCategoriaProduto(request.Identidade);
            // A null result from Restaurar means there is no category with this identity, so the
            // command ends with a not-found event before any other work.
            var categoriaProduto = await repositorioCategoriaProduto.Restaurar(identidade, cancellationToken).NoSync();
            if (categoriaProduto == null)
                return Resultado.Evento(new CategoriaProdutoNaoEncontrada(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            var eventos = categoriaProduto.AlterarNome(nomeEntidade);
            // The aggregate reports an unchanged name with NenhumaAlteracaoFoiRealizada. Returning
            // here with no events also keeps a rename to the current name from reaching NomeExiste
            // below, where the category's own name could count as taken.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The aggregate already holds the new name in memory at this point, but if the name is
            // taken the method returns without saving, so that change is dropped.
            var nomeCategoriaProdutoEncontrado = await repositorioCategoriaProduto.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeCategoriaProdutoEncontrado)
                return Resultado.Evento(new NomeCategoriaProdutoJaExiste(nomeEntidade.Valor));

            // Salvar and Commit run in order inside the using block; if Salvar throws, Commit is
            // never reached.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioCategoriaProduto.Salvar(categoriaProduto, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeCategoriaProdutoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
