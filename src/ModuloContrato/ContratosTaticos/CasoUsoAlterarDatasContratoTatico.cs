/*
 * Changes the start and end dates of a ContratoTatico identified by a micro-planning and activity
 * identity pair. The aggregate is restored first. A missing contract, or an end date earlier than
 * the start date, yields a single failure event and nothing is saved. Both dates are then applied
 * to the aggregate. It is persisted inside a unit of work only if at least one date actually
 * changed, after which an event carrying the requested dates is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosTaticos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoTatico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosTaticos
{
    internal sealed class CasoUsoAlterarDatasContratoTatico : CommandHandler<AlterarDatasContratoTatico>
    {
        private readonly RepositorioContratoTatico repositorioContratoTatico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarDatasContratoTatico(
            RepositorioContratoTatico repositorioContratoTatico,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoTatico = repositorioContratoTatico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarDatasContratoTatico request,
            CancellationToken cancellationToken)
        {
            // The identity is composite, so the same activity under two different micro-plannings
            // addresses two different contracts.
            var contratoTatico = await this.repositorioContratoTatico
                .Restaurar(new IdentidadeContratoTatico(
                    new IdentidadeMicroPlanejamento(request.IdentidadeMicroPlanejamento),
                    new IdentidadeAtividade(request.IdentidadeAtividade)), cancellationToken).NoSync();

            if (contratoTatico == null)
            {
                return Resultado.Evento(
                    new ContratoTaticoNaoEncontrado(
                        request.IdentidadeMicroPlanejamento,
                        request.IdentidadeAtividade));
            }

            // Only an end date strictly before the start date is rejected here; equal start and
            // end dates pass on to the aggregate.
            if (request.DataFim < request.DataInicio)
            {
                return Resultado.Evento(new NaoPermitidaDataFimMenorDataFimContratoTatico(
                    request.IdentidadeMicroPlanejamento,
                    request.IdentidadeAtividade,
                    request.DataInicio.Value,
                    request.DataFim.Value));
            }
            // Both setters run before the check below, so whenever the contract is saved it holds
            // both requested values.
            var eventosDataInicio = contratoTatico.AlterarDataInicio(request.DataInicio);
            var eventosDataFim = contratoTatico.AlterarDataFim(request.DataFim);

            // The save is skipped only when neither date changed; with the same start and a new
            // end, the contract is still saved and the event reports both requested dates.
            if (eventosDataInicio.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>() && eventosDataFim.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin must complete before Salvar writes through unitOfWork.Context; if Salvar
                // throws, Commit is not reached.
                await unitOfWork.Begin().NoSync();

                await repositorioContratoTatico.Salvar(contratoTatico, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new DatasContratoTaticoAlterado(request.IdentidadeMicroPlanejamento, request.IdentidadeAtividade, request.DataInicio, request.DataFim));
        }
    }
}
