/*
 * Registers a recipe through two commands. With CadastrarReceita the repository creates the
 * identity; with CadastrarReceitaComIdentidade the caller supplies it, and it must not already
 * exist. Both convert the request into an Atributos value and reject a name already in use. They
 * then share a private Handle that builds the Receita, adds it inside a unit of work and answers
 * with ReceitaCadastrada. PreValidacao returns null on success and an event list on failure, and
 * each entry point tests for that null before going on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Receitas
{
    internal sealed class CasoUsoCadastrarReceita : CommandHandler<CadastrarReceita>, CommandHandler<CadastrarReceitaComIdentidade>
    {
        private readonly RepositorioReceita repositorioReceita;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarReceita(RepositorioReceita repositorioReceita, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarReceita request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ItemsReceita);
            // The name check runs before CriarNovaIdentidade, so no new identity is requested when
            // the name is taken.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (!(erros is null)) return erros;

            IdentidadeReceita identidade = await repositorioReceita
                .CriarNovaIdentidade(cancellationToken)
                .NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarReceitaComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ItemsReceita);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (!(erros is null)) return erros;

            var identidade = new IdentidadeReceita(request.Identidade);

            // The name check runs first, so a request whose name and identity both clash gets
            // NomeReceitaJaExiste, not IdentidadeReceitaJaExiste.
            bool identidadeEncontrada = await repositorioReceita.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada) return Resultado
                .Evento(new IdentidadeReceitaJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Null means the name is free. A non-null list is the failure result, and both public
        /// handlers pass it straight back to the caller.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioReceita.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado) return Resultado
                .Evento(new NomeReceitaJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// This step is shared by both entry points and is reached only after their checks pass.
        /// The identity comes either from the repository or from the request.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeReceita identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var receita = new Receita(identidade, atributos.Nome, atributos.Items);

            receita.AlterarItems(atributos.Items);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceita
                    .Adicionar(receita, unitOfWork.Context)
                    .NoSync();

                unitOfWork.Commit();
            }

            // The event is built from receita.Items after the commit. Each item's product identity
            // and concentration are mapped to raw values, so the event reports the items as the
            // aggregate holds them.
            ItemReceitaReceitaCadastrado[] itemsCadastrados = receita.Items
                .Select(x => new ItemReceitaReceitaCadastrado(x.Produto.Valor, x.Concentracao.Valor))
                .ToArray();

            var receitaCadastrada = new ReceitaCadastrada(receita.Identidade.Valor, receita.Nome.Valor, itemsCadastrados);

            return Resultado
                .Evento(receitaCadastrada);
        }

        /// <summary>
        /// Holds the request's name and items already converted to domain values. Both public
        /// handlers validate and build the recipe from the same objects.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly ItemReceita[] Items;

            public Atributos(string nome, IEnumerable<ItemReceitaReceita> items)
            {
                Nome = new NomeEntidade(nome);

                // The ?. makes the Select step yield null instead of throwing when the request has
                // no item list, and that null goes through OrEmptyIfNull before ToArray. Each item
                // becomes an ItemReceita built from its product identity and a Porcentagem of its
                // concentration.
                Items = (items
                    ?.Select(x => new ItemReceita(new Estrutura.Modelo.ModuloProduto.IdentidadeProduto(x.Produto.Identidade), new Estrutura.Modelo.Porcentagem(x.Concentracao))))
                    .OrEmptyIfNull()
                    .ToArray();
            }
        }
    }
}
