/*
 * Handles the command that replaces an operational contract's application map. It builds the
 * composite identity from the service order and operation ids and restores the aggregate. It then
 * asks the aggregate to apply the new map, and persists it inside a unit of work only when the
 * aggregate reports a change. The result is one of three outcomes: a not-found event, no event, or
 * a map-changed event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosOperacionais
{
    internal sealed class CasoUsoAlterarMapaAplicacaoContratoOperacional
        : CommandHandler<AlterarMapaAplicacaoContratoOperacional>
    {
        private readonly RepositorioContratoOperacional repositorioContratoOperacional;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        
        public CasoUsoAlterarMapaAplicacaoContratoOperacional(
            RepositorioContratoOperacional repositorioContratoOperacional,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoOperacional = repositorioContratoOperacional;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarMapaAplicacaoContratoOperacional request,
            CancellationToken cancellationToken)
        {
            // The contract is keyed by the pair of service order and operation ids, so both
            // request ids must match a stored contract for it to be found.
            IdentidadeContratoOperacional identidade = new IdentidadeContratoOperacional(
                new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                new IdentidadeOperacao(request.IdentidadeOperacao));

            ContratoOperacional? contratoOperacional =
                await repositorioContratoOperacional.Restaurar(identidade, cancellationToken).NoSync();

            // A missing contract ends the command here with ContratoOperacionalNaoEncontrado, and
            // nothing is written.
            if (contratoOperacional == null)
            {
                return Resultado.Evento(
                    new ContratoOperacionalNaoEncontrado(request.IdentidadeOrdemServico, request.IdentidadeOperacao));
            }

            // The aggregate decides whether the new map changes anything and signals the no-change
            // case with a NenhumaAlteracaoFoiRealizada event.
            var eventos = contratoOperacional.AlterarMapaAplicacao(request.NovoMapaAplicacao);

            // When the aggregate reports no change, the handler returns no event and never creates
            // a unit of work, so nothing is saved.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Begin must run before Salvar because the save goes through the unit of work's
            // Context. Commit comes last, and leaving the using block disposes the unit of work
            // whether or not Commit was reached.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioContratoOperacional.Salvar(contratoOperacional, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event echoes the ids and map from the request rather than reading them
            // back from the aggregate.
            return Resultado.Evento(
                new MapaAplicacaoContratoOperacionalAlterado(request.IdentidadeOrdemServico, request.IdentidadeOperacao,
                    request.NovoMapaAplicacao));
        }
    }
}
