/*
 * Removes a SecaoControlador. It loads the section by identity and answers
 * SecaoControladorNaoEncontrada if none is found. Otherwise it removes the section inside a unit
 * of work and returns SecaoControladorDescadastrada describing what was removed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesControlador
{
    [Injectable(typeof(CommandHandler<DescadastrarSecaoControlador>))]
    internal sealed class CasoUsoDescadastrarSecaoControlador : CommandHandler<DescadastrarSecaoControlador>
    {
        private readonly Bus bus;
        private readonly RepositorioSecaoControlador repositorioSecaoControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoDescadastrarSecaoControlador(Bus bus, RepositorioSecaoControlador repositorioSecaoControlador, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioSecaoControlador = repositorioSecaoControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarSecaoControlador request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeSecaoControlador(request.Identidade);
            // The full aggregate is loaded, not just checked for existence, because the final
            // event reports its controller, name, offsets and width.
            SecaoControlador secaoControlador = await repositorioSecaoControlador
                .Restaurar(identidade, cancellationToken).NoSync();
            if (secaoControlador == null)
                return Resultado.Evento(new SecaoControladorNaoEncontrada(request.Identidade));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Remover works on the unit of work's context. Commit runs only once Remover has
                // completed, and an exception skips it while the using block still disposes the
                // unit of work.
                await repositorioSecaoControlador.Remover(secaoControlador, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // These values come from the instance loaded before removal. The method still holds
            // that instance after Remover and Commit, so the event can describe the removed
            // section.
            return Resultado.Evento(new SecaoControladorDescadastrada(request.Identidade,
                secaoControlador.Controlador.Valor,
                secaoControlador.Nome.Valor,
                secaoControlador.DeslocamentoX, 
                secaoControlador.DeslocamentoY,
                secaoControlador.Largura.Value));
        }
    }
}
