/*
 * Deletes a controller identified by the request. It is loaded first so a missing one can be
 * reported as an event. It is then removed inside a unit of work. The returned event describes the
 * deleted controller using values taken from the aggregate loaded before removal, so the result
 * names what was removed and not just its identity.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.Controladores
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;

    internal sealed class CasoUsoDescadastrarControlador : CommandHandler<DescadastrarControlador>
    {
        private readonly Bus bus;
        private readonly RepositorioControlador repositorioControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarControlador(Bus bus, RepositorioControlador repositorioControlador, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioControlador = repositorioControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarControlador request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeControlador(request.Identidade);
            var controlador = await repositorioControlador.Restaurar(identidade, cancellationToken).NoSync();
            // Without a loaded aggregate there is nothing to pass to Remover and no values for the
            // event, so a not-found event is returned instead.
            if (controlador == null) return Resultado.Evento(new ControladorNaoEncontrado(request.Identidade));
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Remover receives the restored aggregate and the unit of work's context, so the
                // removal belongs to the transaction begun on the line above.
                await repositorioControlador.Remover(controlador, unitOfWork.Context).NoSync();
                // Commit comes last in the block, so an exception during Begin or Remover skips
                // it.
                unitOfWork.Commit();
            }
            // The section, name and number are read from the instance loaded before removal. The
            // request carries only the identity.
            return Resultado.Evento(new ControladorDescadastrado(request.Identidade, controlador.SecaoProdutoAplicacao.Valor, controlador.Nome.Valor, controlador.NumeroControlador.Valor));
        }
    }
}
