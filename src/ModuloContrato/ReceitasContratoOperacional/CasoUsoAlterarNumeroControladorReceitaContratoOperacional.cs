/*
 * Replaces the controller number on a receita of an operational contract. The request's service
 * order, operation and receita identifiers are combined into one key, and the aggregate is loaded
 * by it. AlterarNumeroControlador then decides whether anything changed, and only after that is a
 * unit of work opened to save the result. No state is kept between calls beyond the injected
 * repository and factory.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ReceitasContratoOperacional.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoReceitaContratoOperacional;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;




namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ReceitasContratoOperacional {
    internal sealed class CasoUsoAlterarNumeroControladorReceitaContratoOperacional : CommandHandler<AlterarNumeroControladorReceitaContratoOperacional> {
        private readonly RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional;

        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroControladorReceitaContratoOperacional(RepositorioReceitaContratoOperacional repositorioReceitaContratoOperacional,
            UnitOfWorkFactory unitOfWorkFactory) {
            this.repositorioReceitaContratoOperacional = repositorioReceitaContratoOperacional;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroControladorReceitaContratoOperacional request, CancellationToken cancellationToken) {
            // Service order and operation together identify the operational contract. The receita
            // identity is added to them to reach the aggregate.
            var identidadeContratoOperacional = new IdentidadeContratoOperacional(new IdentidadeOrdemServico(request.IdentidadeOrdemServico), new IdentidadeOperacao(request.IdentidadeOperacao));
            var identidadeReceita = new IdentidadeReceita(request.IdentidadeReceita);

            var receitaContratoOperacional = await repositorioReceitaContratoOperacional.Restaurar(new IdentidadeReceitaContratoOperacional(identidadeReceita, identidadeContratoOperacional), cancellationToken).NoSync();

            // A missing aggregate ends the call with a not-found event built from the request's
            // raw identifiers. No unit of work is created.
            if (receitaContratoOperacional == null) {
                return Resultado.Evento(new ReceitaContratoOperacionalNaoEncontrada(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao));
            }

            // A supplied number, say 3, becomes a NumeroControladorConfiguracao. When the request
            // carries none, null reaches the aggregate as is.
            var numeroControlador = request.NovoNumeroControlador.HasValue ? new NumeroControladorConfiguracao(request.NovoNumeroControlador.Value) : null;
            var eventos = receitaContratoOperacional.AlterarNumeroControlador(numeroControlador);

            // A NenhumaAlteracaoFoiRealizada event anywhere in the returned sequence ends the call
            // with no events and no write.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                // Begin must complete before Salvar uses the context, and Commit runs last. The
                // using block disposes the unit of work whether or not Commit was reached.
                await unitOfWork.Begin().NoSync();
                await repositorioReceitaContratoOperacional.Salvar(receitaContratoOperacional, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // Only this event is returned. It reports the requested number as received, including
            // null, and drops the events the aggregate produced.
            return Resultado.Evento(new NumeroControladorReceitaContratoOperacionalAlterado(request.IdentidadeReceita, request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.NovoNumeroControlador));
        }
    }
}
