/*
 * Registers a new recipe-mission pairing. The handler first converts the request into typed
 * values, then checks that both the recipe and the mission exist. It then builds the aggregate,
 * applies the optional controller number, dosage and total product, and adds it in one unit of
 * work. PreValidacao signals success by returning null, and only then is the creation overload
 * run.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.ReceitasMissao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoReceitaMissao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.ReceitasMissao
{
    /// <summary>
    /// Uses read-only repositories to check that the referenced recipe and mission exist, and the
    /// writable repository to persist the new aggregate.
    /// </summary>
    internal sealed class CasoUsoCadastrarReceitaMissao : CommandHandler<CadastrarReceitaMissao>
    {
        private readonly RepositorioReceitaMissao repositorioReceitaMissao;
        private readonly RepositorioLeituraReceita repositorioReceita;
        private readonly RepositorioLeituraMissao repositorioMissao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarReceitaMissao(
            RepositorioReceitaMissao repositorioReceitaMissao,
            RepositorioLeituraReceita repositorioReceita,
            RepositorioLeituraMissao repositorioMissao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceitaMissao = repositorioReceitaMissao;
            this.repositorioMissao = repositorioMissao;
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarReceitaMissao request, CancellationToken cancellationToken)
        {
            // Conversion happens once, up front, so validation and creation share the same typed
            // identities and optional values.
            var atributos = new Atributos(
                request.IdentidadeReceita,
                request.IdentidadeOrdemServico,
                request.IdentidadeOperacao,
                request.IdentidadeTalhao,
                request.NumeroControlador,
                request.DosagemHectare,
                request.TotalProduto
            );

            // A non-null result is the list of error events and is returned as is. Null means both
            // references were found.
            var erros = await PreValidacao(atributos, request, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidade = new IdentidadeReceitaMissao(atributos.Receita, atributos.Missao);
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: a missing recipe is
        /// reported even when the mission is also missing. Only one error event is ever returned.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CadastrarReceitaMissao request, CancellationToken cancellationToken)
        {
            var receitaFoiEncontrada = await repositorioReceita.Existe(atributos.Receita, cancellationToken).NoSync();
            if (!receitaFoiEncontrada)
            {
                // The not-found event carries the raw recipe integer unwrapped from the identity.
                return Resultado.Evento(new ReceitaNaoEncontrada(atributos.Receita.Valor));
            }

            var missaoFoiEncontrada = await repositorioMissao.Existe(atributos.Missao, cancellationToken).NoSync();
            if (!missaoFoiEncontrada)
            {
                // The mission error is built from the three request integers that make up the
                // mission key.
                return Resultado.Evento(new MissaoNaoEncontrada(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao));
            }

            return null;
        }

        /// <summary>
        /// Overload reached only after validation passes.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeReceitaMissao identidade, Atributos atributos, CadastrarReceitaMissao request, CancellationToken cancellationToken)
        {
            // The aggregate starts from its identity alone. The three setters then fill the
            // optional values, and their returned events are ignored here.
            var receitaMissao = new ReceitaMissao(identidade);
            receitaMissao.AlterarNumeroControlador(atributos.NumeroControlador);
            receitaMissao.AlterarDosagem(atributos.Dosagem);
            receitaMissao.AlterarTotalProduto(atributos.TotalProduto);

            // The new aggregate is inserted with Adicionar rather than Salvar, inside a unit of
            // work that must be begun before its Context is used and committed afterwards.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioReceitaMissao.Adicionar(receitaMissao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // Unlike the change handlers, this event reads the values back from the aggregate. The
            // ?. operators keep any unset field as null, so a request with no dosage reports a
            // null dosage.
            return Resultado.Evento(new ReceitaMissaoCadastrada(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, receitaMissao.NumeroControlador?.Valor, receitaMissao.Dosagem?.Valor, receitaMissao.TotalProduto?.Valor));
        }

        /// <summary>
        /// Readonly struct that converts the request's primitives into value objects in a single
        /// constructor call.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeReceita Receita;
            public readonly IdentidadeMissao Missao;
            public readonly NumeroControladorConfiguracao NumeroControlador;
            public readonly Dosagem Dosagem;
            public readonly QuantidadeProduto TotalProduto;

            /// <summary>
            /// Each nullable input becomes its value object or null. For example, numeroControlador
            /// 2, dosagem null and totalProduto 50 give NumeroControladorConfiguracao(2), null and
            /// QuantidadeProduto(50).
            /// </summary>
            public Atributos(int receita, int ordemServico, int operacao, int talhao, short? numeroControlador, float? dosagem, float? totalProduto)
            {
                Receita = new IdentidadeReceita(receita);
                // Built the same way as the key in the change handlers, so identities created here
                // match the ones those handlers look up.
                Missao = new IdentidadeMissao(new IdentidadeContratoOperacional(new IdentidadeOrdemServico(ordemServico), new IdentidadeOperacao(operacao)), new IdentidadeTalhao(talhao));
                NumeroControlador = numeroControlador.HasValue ? new NumeroControladorConfiguracao(numeroControlador.Value) : null;
                Dosagem = dosagem.HasValue ? new Dosagem(dosagem.Value) : null;
                TotalProduto = totalProduto.HasValue ? new QuantidadeProduto(totalProduto.Value) : null;
            }
        }
    }
}
