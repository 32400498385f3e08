/*
 * Changes a controller's number by loading the controller, letting the aggregate apply the new
 * value, and saving it in a unit of work when something changed. Unlike the rename handlers, this
 * one makes no repository lookup for other controllers that already use the number. Outcomes are
 * returned as events: not found, an empty result when the number is unchanged, or the
 * number-changed event.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.Controladores
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoAlterarNumeroControlador : CommandHandler<AlterarNumeroControlador>
    {
        private readonly RepositorioControlador repositorioControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroControlador(RepositorioControlador repositorioControlador, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioControlador = repositorioControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroControlador request, CancellationToken cancellationToken)
        {
            var controlador = await repositorioControlador.Restaurar(new IdentidadeControlador(request.Identidade), cancellationToken).NoSync();
            // A missing controller ends the command with a not-found event before the number is
            // wrapped or applied.
            if (controlador == null) return Resultado.Evento(new ControladorNaoEncontrado(request.Identidade));
            var numeroControlador = new NumeroControladorConfiguracao(request.NovoNumeroControlador);
            var eventos = controlador.AlterarNumeroControlador(numeroControlador);
            // When the requested number equals the current one, nothing is saved and no event is
            // returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // The save persists the controller with the number already changed in memory by
                // AlterarNumeroControlador.
                await repositorioControlador.Salvar(controlador, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event carries the request's identity and raw number, not values read back from
            // the aggregate.
            return Resultado.Evento(new NumeroControladorAlterado(request.Identidade, request.NovoNumeroControlador));
        }
    }
}
