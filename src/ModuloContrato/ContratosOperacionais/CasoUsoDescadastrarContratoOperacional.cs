/*
 * Removes an operational contract, identified by a service-order identity and an operation
 * identity, but only when nothing else refers to it. After the contract is restored, a
 * reference-count query is sent over the bus. A positive total rejects the removal; otherwise the
 * contract is removed inside a unit of work. The returned event describes the removed contract
 * using the aggregate that was loaded before removal.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais
{
    internal sealed class CasoUsoDescadastrarContratoOperacional : CommandHandler<DescadastrarContratoOperacional>
    {
        private readonly Bus bus;
        private readonly RepositorioContratoOperacional repositorioContratoOperacional;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarContratoOperacional(Bus bus, RepositorioContratoOperacional repositorioContratoOperacional, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioContratoOperacional = repositorioContratoOperacional;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarContratoOperacional request, CancellationToken cancellationToken)
        {
            // One identity object is built up front and reused for the restore, the reference
            // query and the rejection event.
            var identidade = new IdentidadeContratoOperacional(
                new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                new IdentidadeOperacao(request.IdentidadeOperacao));

            var contratoOperacional = await
                repositorioContratoOperacional.Restaurar(identidade, cancellationToken).NoSync();

            if (contratoOperacional == null)
            {
                return Resultado.Evento(
                    new ContratoOperacionalNaoEncontrado(
                        request.IdentidadeOrdemServico,
                        request.IdentidadeOperacao));
            }

            // The reference check runs only after the contract is known to exist, so a missing
            // contract is reported as not found rather than as having subordinates.
            var referenciasContratoOperacional =
                await CalcularReferenciasContratoOperacional(identidade, cancellationToken).NoSync();

            // Any positive Total, even 1, blocks removal. Only a total of 0 or below lets it
            // proceed.
            if (referenciasContratoOperacional.Total > 0)
            {
                return Resultado.Evento(
                    new NaoPermitidoDescadastrarContratoOperacionalComSubordinados(
                        identidade.OrdemServico.Valor,
                        identidade.Operacao.Valor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Commit is reached only when Remover completes without throwing.
                await repositorioContratoOperacional.Remover(contratoOperacional, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event's values are read from the contratoOperacional instance loaded earlier,
            // after Remover has run. Nome?.Valor yields null for a contract with no name.
            // EstaAberto is mapped onto the StatusContrato enum of the Estrutura messages: true
            // gives Aberto and false gives Fechado.
            return Resultado.Evento(
                new ContratoOperacionalDescadastrado(
                    request.IdentidadeOrdemServico,
                    request.IdentidadeOperacao,
                    contratoOperacional.Nome?.Valor,
                    contratoOperacional.DataInicio,
                    contratoOperacional.DataFim,
                    contratoOperacional.EstaAberto
                    ? Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados.StatusContrato.Aberto
                    : Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados.StatusContrato.Fechado,
                    contratoOperacional.MapaAplicacao));
        }

        /// <summary>
        /// Returns the bus task directly without awaiting it here. The caller awaits it and reads
        /// Total from the resulting SomaReferenciasContratoOperacional.
        /// </summary>
        private Task<SomaReferenciasContratoOperacional> CalcularReferenciasContratoOperacional(IdentidadeContratoOperacional identidade, CancellationToken cancellationToken)
        {
            return
            bus.Send(
                new ObterSomaReferenciasContratoOperacional(
                    identidade.OrdemServico.Valor,
                    identidade.Operacao.Valor),
                cancellationToken);
        }
    }
}
