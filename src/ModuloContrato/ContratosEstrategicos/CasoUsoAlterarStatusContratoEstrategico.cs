/*
 * Opens or closes a strategic contract according to the requested status. The contract is restored
 * by its planning and activity-type identities, and the matching aggregate method is called. The
 * aggregate is saved inside a unit of work only when that call reports a change, and an event
 * naming the requested status follows.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloContrato.Contratos.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos
{
    internal sealed class CasoUsoAlterarStatusContratoEstrategico : CommandHandler<AlterarStatusContratoEstrategico>
    {
        private readonly RepositorioContratoEstrategico repositorioContratoEstrategico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarStatusContratoEstrategico(RepositorioContratoEstrategico repositorioContratoEstrategico, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoEstrategico = repositorioContratoEstrategico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarStatusContratoEstrategico request, CancellationToken cancellationToken)
        {
            // The lookup uses the same composite key as the other strategic contract handlers. A
            // missing contract yields ContratoEstrategicoNaoEncontrado and nothing else.
            var contratoEstrategico = await
                repositorioContratoEstrategico.Restaurar(
                    new IdentidadeContratoEstrategico(
                        new IdentidadePlanejamento(request.IdentidadePlanejamento),
                        new IdentidadeTipoAtividade(request.IdentidadeTipoAtividade)),
                    cancellationToken).NoSync();

            if (contratoEstrategico == null)
            {
                return
                    Resultado.Evento(
                        new ContratoEstrategicoNaoEncontrado(
                            request.IdentidadePlanejamento,
                            request.IdentidadeTipoAtividade));
            }

            // Only StatusContrato.Aberto calls Abrir, and every other value calls Fechar. For
            // example, a request with Fechado on a contract that is already closed goes to Fechar,
            // and if Fechar reports no change the handler returns below without saving.
            var eventos = request.Status == StatusContrato.Aberto ? contratoEstrategico.Abrir() : contratoEstrategico.Fechar();

            // Returning here keeps an unchanged contract out of the unit of work entirely.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Commit runs only after Salvar completes. An exception skips it and leaves the
                // using block to dispose the unit of work.
                await repositorioContratoEstrategico.Salvar(contratoEstrategico, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return
            Resultado.Evento(
                new StatusContratoEstrategicoAlterado(
                    request.IdentidadePlanejamento,
                    request.IdentidadeTipoAtividade,
                    request.Status));
        }
    }
}
