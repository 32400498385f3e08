/*
 * Registers the link between a recipe and an operation. The public Handle first wraps the two raw
 * ids from the command in Atributos. PreValidacao then checks that both ids exist and returns null
 * when they do. Only then is the composite identity built and handed to the private Handle, which
 * saves the new ReceitaOperacao inside its own unit of work and reports ReceitaOperacaoCadastrado.
 * A failed check returns a single not-found event, and nothing is written.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ReceitasOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ReceitasOperacao
{
    /// <summary>
    /// Handler for CadastrarReceitaOperacao. Repository lookups run outside any unit of work, and
    /// only the insert runs inside one.
    /// </summary>
    internal sealed class CasoUsoCadastrarReceitaOperacao : CommandHandler<CadastrarReceitaOperacao>
    {
        private readonly RepositorioReceitaOperacao repositorioReceitaOperacao;
        private readonly RepositorioReceita         repositorioReceita;
        private readonly RepositorioOperacao        repositorioOperacao;
        private readonly UnitOfWorkFactory          unitOfWorkFactory;

        public CasoUsoCadastrarReceitaOperacao(
            RepositorioReceitaOperacao repositorioReceitaOperacao,
            RepositorioReceita repositorioReceita,
            RepositorioOperacao repositorioOperacao,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.repositorioReceitaOperacao = repositorioReceitaOperacao;
            this.repositorioReceita    = repositorioReceita;
            this.repositorioOperacao   = repositorioOperacao;
            this.unitOfWorkFactory     = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarReceitaOperacao request,
                                                            CancellationToken        cancellationToken)
        {
            // The raw ints are wrapped once here, so validation and identity construction use the
            // same identity values.
            var atributos = new Atributos(request.Receita,
                                          request.Operacao);

            IEnumerable<EventMessage> erros = await PreValidacao(atributos,
                                                                 cancellationToken).NoSync();

            // A non-null result from PreValidacao means a check failed, so its event is returned
            // as is and nothing is persisted.
            if (erros != null)
                return erros;

            // The identity is the pair of both ids, for example Receita 5 and Operacao 9 give the
            // identity (5, 9).
            var identidade = new IdentidadeReceitaOperacao(atributos.Receita, atributos.Operacao);

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }
        
        /// <summary>
        /// Returns a one-event result for the first missing reference, or null when both exist. The
        /// caller relies on that null to continue.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(
            Atributos                       atributos,
            CancellationToken               cancellationToken
        )
        {
            // The recipe is checked first. If both ids are missing, only ReceitaNaoEncontrada is
            // reported and the operation lookup never runs.
            bool receitaFoiEncontrada = await repositorioReceita.Existe(atributos.Receita, cancellationToken).NoSync();

            if (!receitaFoiEncontrada)
                return Resultado.Evento(new ReceitaNaoEncontrada(atributos.Receita.Valor));

            bool operacaoFoiEncontrada = await repositorioOperacao.Existe(atributos.Operacao, cancellationToken).NoSync();

            if (!operacaoFoiEncontrada)
                return Resultado.Evento(new OperacaoNaoEncontrada(atributos.Operacao.Valor));

            // default here is null for the reference type, which is the caller's signal that
            // validation passed.
            return default;
        }

        /// <summary>
        /// Builds the aggregate from the validated identity and persists it. The request parameter
        /// takes no part in the result.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeReceitaOperacao                     identidade,
            Atributos                               atributos,
            CadastrarReceitaOperacao request,
            CancellationToken                       cancellationToken
        )
        {
            var receitaOperacao =
                new ReceitaOperacao(identidade);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin must run before Adicionar so the insert goes through the unit of work's
                // Context. The using block disposes the unit of work whether or not Commit is
                // reached.
                await unitOfWork.Begin().NoSync();
                await repositorioReceitaOperacao.Adicionar(receitaOperacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event carries the raw int values read back from the aggregate's identity, for
            // example (5, 9) for the pair above.
            return Resultado.Evento(
                new ReceitaOperacaoCadastrado(
                    receitaOperacao.Identidade.Receita.Valor,
                    receitaOperacao.Identidade.Operacao.Valor
                )
            );
        }

        /// <summary>
        /// Holds the command's ids as typed identities, built once in the constructor from the raw
        /// ints.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeReceita Receita;
            public readonly IdentidadeOperacao  Operacao;

            public Atributos(int receita,
                             int operacao)
            {
                Receita = new IdentidadeReceita(receita);
                this.Operacao = new IdentidadeOperacao(operacao);
            }
        }
    }
}
