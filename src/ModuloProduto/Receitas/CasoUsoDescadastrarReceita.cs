/*
 * Handles DescadastrarReceita. It restores the recipe, asks the bus for the sum of references to
 * it, and removes it inside a unit of work only when that sum is zero, then returns
 * ReceitaDescadastrada. A missing recipe or a positive reference total ends the handler with a
 * single event, and Remover is not called.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloProduto.Receitas
{
    internal sealed class CasoUsoDescadastrarReceita : CommandHandler<DescadastrarReceita>
    {
        private readonly Bus bus;
        private readonly RepositorioReceita repositorioReceita;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarReceita(Bus bus, RepositorioReceita repositorioReceita, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarReceita request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeReceita(request.Identidade);

            Receita receita = await repositorioReceita
                .Restaurar(identidade, cancellationToken)
                .NoSync();

            if (receita == null) return Resultado
                .Evento(new ReceitaNaoEncontrada(request.Identidade));

            // Reference counting goes through the bus as the ObterSomaReferenciasReceita query.
            // This handler never inspects which records refer to the recipe.
            SomaReferenciasReceita referenciasReceita = await CalcularReferenciasReceita(identidade, cancellationToken).NoSync();

            // Any positive total refuses removal. A total of 0 proceeds to Remover, while a total
            // of 3 returns NaoPermitidoDescadastrarReceitaComSubordinados with the recipe's
            // identity value.
            if (referenciasReceita.Total > 0)
            {
                return Resultado
                    .Evento(new NaoPermitidoDescadastrarReceitaComSubordinados(identidade.Valor));
            }

            // Remover receives the recipe object restored above together with the unit of work's
            // context. Begin is awaited first, and Commit follows only once the removal has
            // completed.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceita
                    .Remover(receita, unitOfWork.Context)
                    .NoSync();

                unitOfWork.Commit();
            }

            return Resultado
                .Evento(new ReceitaDescadastrada(request.Identidade));
        }

        /// <summary>
        /// Wraps the identity's raw value in the query and returns the bus task without awaiting it
        /// here; the caller awaits it.
        /// </summary>
        private Task<SomaReferenciasReceita> CalcularReferenciasReceita(IdentidadeReceita identidade, CancellationToken cancellationToken)
        {
            var query = new ObterSomaReferenciasReceita(identidade.Valor);

            return bus.Send(query, cancellationToken);
        }
    }
}
