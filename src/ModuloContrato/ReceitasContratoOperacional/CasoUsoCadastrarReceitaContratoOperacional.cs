/*
 * Creates a ReceitaContratoOperacional keyed by a receita identity plus an operational contract
 * identity built from an IdentidadeOrdemServico and an IdentidadeOperacao. The request's raw
 * values are first converted into domain value objects. The receita and the operational contract
 * are then checked for existence through read repositories. If both exist, a new aggregate is
 * created, its controller number, dosage and product total are set, and it is added inside a unit
 * of work. The returned event carries the values read back from the aggregate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoReceitaContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Mathematics.Model;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ReceitasContratoOperacional
{
    internal sealed class CasoUsoCadastrarReceitaContratoOperacional : CommandHandler<CadastrarReceitaContratoOperacional>
    {
        private readonly RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional;
        private readonly RepositorioLeituraReceita repositorioReceita;
        private readonly RepositorioLeituraContratoOperacional repositorioContratoOperacional;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarReceitaContratoOperacional
            (RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional,
            RepositorioLeituraReceita repositorioReceita,
            RepositorioLeituraContratoOperacional repositorioContratoOperacional,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioReceitaContratoOperacional = repositorioReceitaContratoOperacional;
            this.repositorioContratoOperacional = repositorioContratoOperacional;
            this.repositorioReceita = repositorioReceita;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarReceitaContratoOperacional request, CancellationToken cancellationToken)
        {
            // Conversion happens once up front, so validation and creation share the same value
            // objects; absent optional inputs become null fields.
            var atributos = new Atributos(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NumeroControlador, request.DosagemHectare, request.TotalProduto);

            // PreValidacao returns null to mean both lookups succeeded; any non-null value is a
            // failure result returned as is.
            var erros = await PreValidacao(atributos, request, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // The identity pairs the receita with the operational contract, the same pair the
            // descadastrar use case restores by.
            var identidade =
                new IdentidadeReceitaContratoOperacional(atributos.Receita, atributos.ContratoOperacional);

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks run in order and stop at the first miss: if both records are absent, only
        /// ReceitaNaoEncontrada is returned. Neither lookup writes, so no unit of work is opened
        /// here.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(
            Atributos atributos,
            CadastrarReceitaContratoOperacional request,
            CancellationToken cancellationToken)
        {
            var receitaFoiEncontrada = await repositorioReceita.Existe(atributos.Receita, cancellationToken).NoSync();
            if (!receitaFoiEncontrada)
            {
                return Resultado.Evento(new ReceitaNaoEncontrada(atributos.Receita.Valor));
            }

            var contratoOperacionalFoiEncontrado = await repositorioContratoOperacional.Existe(atributos.ContratoOperacional, cancellationToken).NoSync();
            if (!contratoOperacionalFoiEncontrado)
            {
                // The failure event reports the raw request ids rather than the composite
                // identity.
                return Resultado.Evento(new ContratoOperacionalNaoEncontrado(request.IdentidadeOrdemServico, request.IdentidadeOperacao));
            }

            return null;
        }


        /// <summary>
        /// Builds and stores the aggregate; it is only reached after PreValidacao found both
        /// referenced records.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeReceitaContratoOperacional identidade,
            Atributos atributos,
            CadastrarReceitaContratoOperacional request,
            CancellationToken cancellationToken)
        {
            var receitaContratoOperacional = new ReceitaContratoOperacional(identidade);

            // Each setter receives the possibly null value object from Atributos; the events these
            // setters return are discarded.
            receitaContratoOperacional.AlterarNumeroControlador(atributos.NumeroControlador);
            receitaContratoOperacional.AlterarDosagem(atributos.Dosagem);
            receitaContratoOperacional.AlterarTotalProduto(atributos.TotalProduto);

            // Adicionar runs inside the unit of work opened by Begin; if it throws, Commit is
            // skipped and no event is returned.
            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioReceitaContratoOperacional.Adicionar(receitaContratoOperacional, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Values are read back from the aggregate and unwrapped with ?., so an unset optional
            // field is reported as null rather than throwing.
            return Resultado.Evento(new ReceitaContratoOperacionalCadastrada(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, receitaContratoOperacional.Dosagem?.Valor, receitaContratoOperacional.TotalProduto?.Valor, receitaContratoOperacional.NumeroControlador?.Valor));
        }

        /// <summary>
        /// Holds the request's values converted into domain types; as a readonly struct it is
        /// passed by value to each method that takes it.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeReceita Receita;
            public readonly IdentidadeContratoOperacional ContratoOperacional;
            public readonly NumeroControladorConfiguracao NumeroControlador;
            public readonly Dosagem Dosagem;
            public readonly QuantidadeProduto TotalProduto;

            /// <summary>
            /// For each nullable input, HasValue decides between wrapping and null: a dosagem of
            /// 2.5 becomes new Dosagem(2.5f), while a missing dosagem leaves Dosagem null.
            /// </summary>
            public Atributos(
                int receita,
                int ordemServico,
                int operacao,
                short? numeroControlador,
                float? dosagem,
                float? totalProduto)
            {
                Receita = new IdentidadeReceita(receita);
                ContratoOperacional = new IdentidadeContratoOperacional(new IdentidadeOrdemServico(ordemServico), new IdentidadeOperacao(operacao));
                NumeroControlador = numeroControlador.HasValue ? new NumeroControladorConfiguracao(numeroControlador.Value) : null;
                Dosagem = dosagem.HasValue ? new Dosagem(dosagem.Value) : null;
                TotalProduto = totalProduto.HasValue ? new QuantidadeProduto(totalProduto.Value) : null;
            }
        }
    }
}
