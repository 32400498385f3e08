/*
 * Handles registering a new operational contract. Raw request values are first converted into
 * domain values in the Atributos struct. PreValidacao then checks name uniqueness, the existence
 * of the operation and the service order, and the existence of the tactical contract they point
 * to; the first failing check becomes the returned event. Only when validation returns null is the
 * aggregate created and added inside a unit of work. The registered event is then built from the
 * new aggregate's own properties.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais
{
    internal sealed class CasoUsoCadastrarContratoOperacional
        : CommandHandler<CadastrarContratoOperacional>
    {
        private readonly RepositorioContratoOperacional repositorioContratoOperacional;
        private readonly RepositorioContratoTatico repositorioContratoTatico;
        private readonly RepositorioOrdemServico repositorioOrdemServico;
        private readonly RepositorioOperacao repositorioOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        
        public CasoUsoCadastrarContratoOperacional(
            RepositorioContratoOperacional repositorioContratoOperacional,
            RepositorioContratoTatico repositorioContratoTatico,
            RepositorioOrdemServico repositorioOrdemServico,
            RepositorioOperacao repositorioOperacao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoOperacional = repositorioContratoOperacional;
            this.repositorioContratoTatico = repositorioContratoTatico;
            this.repositorioOrdemServico = repositorioOrdemServico;
            this.repositorioOperacao = repositorioOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        /// This is the public entry point: it builds Atributos, validates them, and delegates to
        /// the private Handle overload that creates and stores the contract.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarContratoOperacional request,
            CancellationToken cancellationToken)
        {
            Atributos atributos = new Atributos(request.IdentidadeOrdemServico, request.IdentidadeOperacao,
                request.Nome, request.DataInicio, request.DataFim, request.Status, request.MapaAplicacao);

            // PreValidacao returns null when every check passes and a failure event otherwise. A
            // non-null result is returned unchanged, and no contract is created.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null) return erros;

            // The identity is built from identities already converted in Atributos, so validation
            // and creation use the same values.
            IdentidadeContratoOperacional identidade = new IdentidadeContratoOperacional(atributos.OrdemServico,
                atributos.Operacao);
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: name taken, tactical contract
        /// missing, operation missing, service order missing. For example, with operation 7 absent
        /// and service order 3 present, the tactical check is skipped and OperacaoNaoEncontrada for
        /// 7 is returned.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos,
            CancellationToken cancellationToken)
        {
            // A null name skips the uniqueness lookup entirely.
            if (atributos.Nome != null)
            {
                bool nomeFoiEncontrado =
                    await repositorioContratoOperacional.NomeExiste(atributos.Nome, cancellationToken).NoSync();
                if (nomeFoiEncontrado) return Resultado.Evento(new NomeContratoOperacionalJaExiste(atributos.Nome.Valor));
            }
            
            // Both aggregates are loaded before either is tested, because the tactical-contract
            // check needs values from each.
            Operacao? operacao = 
                await repositorioOperacao.Restaurar(atributos.Operacao, cancellationToken).NoSync();
            OrdemServico? ordemServico = 
                await repositorioOrdemServico.Restaurar(atributos.OrdemServico, cancellationToken).NoSync();

            // The tactical contract is keyed by the service order's MicroPlanejamento and the
            // operation's Atividade, so it can only be looked up when both were found. Otherwise
            // this block is skipped, and the checks below report whichever entity is missing.
            if (ordemServico != null && operacao != null)
            {
                bool contratoTaticoFoiEncontrado = await repositorioContratoTatico.Existe(
                    new IdentidadeContratoTatico(
                        new IdentidadeMicroPlanejamento(ordemServico.MicroPlanejamento.Valor),
                        new IdentidadeAtividade(operacao.Atividade.Valor)), cancellationToken).NoSync();

                if (!contratoTaticoFoiEncontrado)
                {
                    return Resultado.Evento(new ContratoTaticoNaoEncontrado(ordemServico.MicroPlanejamento.Valor,
                        operacao.Atividade.Valor));
                }
            }

            // Operation absence is tested before service order absence, so when both are missing,
            // only OperacaoNaoEncontrada is returned.
            bool operacaoFoiEncontrada = operacao != null;
            if (!operacaoFoiEncontrada)
                return Resultado.Evento(new OperacaoNaoEncontrada(atributos.Operacao.Valor));

            bool ordemServicoFoiEncontrada = ordemServico != null;
            if (!ordemServicoFoiEncontrada)
                return Resultado.Evento(new OrdemServicoNaoEncontrada(atributos.OrdemServico.Valor));

            // The default of this nullable result is null, which the caller reads as validation
            // passed.
            return default;
        }

        /// <summary>
        /// This overload runs only after validation passes: it builds the aggregate from Atributos,
        /// adds it in a unit of work, then reports it.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeContratoOperacional identidade,
            Atributos atributos, CadastrarContratoOperacional request, CancellationToken cancellationToken)
        {
            ContratoOperacional contratoOperacional = new ContratoOperacional(identidade, atributos.Nome,
                atributos.DataInicio, atributos.DataFim, atributos.EstaAberto, atributos.MapaAplicacao);

            // Adicionar rather than Salvar is used because the contract is new. Begin must precede
            // it since the insert runs on the unit of work's Context, and Commit follows.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioContratoOperacional.Adicionar(contratoOperacional, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event reads values back from the aggregate and turns EstaAberto into a
            // StatusContrato again: true becomes Aberto and false becomes Fechado.
            return Resultado.Evento(
                new ContratoOperacionalCadastrado(contratoOperacional.Identidade.OrdemServico.Valor,
                    contratoOperacional.Identidade.Operacao.Valor,
                    contratoOperacional.Nome?.Valor,
                    contratoOperacional.DataInicio, contratoOperacional.DataFim,
                    contratoOperacional.EstaAberto ? StatusContrato.Aberto : StatusContrato.Fechado,
                    contratoOperacional.MapaAplicacao));
        }

        /// <summary>
        /// Holds the request values converted once into domain types, so the same identities and
        /// name feed both validation and creation.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeOperacao Operacao;
            public readonly IdentidadeOrdemServico OrdemServico;

            public readonly NomeEntidade? Nome;
            public readonly DateTime? DataInicio;
            public readonly DateTime? DataFim;
            public readonly bool EstaAberto;
            
            /// <summary>
            /// The map is kept as a plain object and passed unchanged to the aggregate constructor.
            /// </summary>
            public readonly object MapaAplicacao;

            public Atributos(int ordemServico, int operacao, string? nome, DateTime? dataInicio, DateTime? dataFim,
                StatusContrato status, object mapaAplicacao)
            {
                OrdemServico = new IdentidadeOrdemServico(ordemServico);
                Operacao = new IdentidadeOperacao(operacao);
                // A null name stays null instead of being wrapped, which is what lets PreValidacao
                // skip the name check.
                Nome = nome is not null ? new NomeEntidade(nome) : null;
                DataInicio = dataInicio;
                DataFim = dataFim;
                // Status is reduced to a flag: only Aberto gives true, and any other value gives
                // false. For example, a request with Fechado yields EstaAberto false.
                EstaAberto = status == StatusContrato.Aberto;
                MapaAplicacao = mapaAplicacao;
            }
        }
    }
}
