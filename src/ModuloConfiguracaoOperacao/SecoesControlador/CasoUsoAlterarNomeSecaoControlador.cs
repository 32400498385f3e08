/*
 * Handles a rename command for a SecaoControlador. It loads the section, lets the aggregate apply
 * the new name and saves it in a unit of work only if the name changed and no other section
 * already uses it. The outcomes are SecaoControladorNaoEncontrada, Resultado.NenhumEvento,
 * NomeSecaoControladorJaExiste or NomeSecaoControladorAlterado.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesControlador
{
    [Injectable(typeof(CommandHandler<AlterarNomeSecaoControlador>))]
    internal sealed class CasoUsoAlterarNomeSecaoControlador : CommandHandler<AlterarNomeSecaoControlador>
    {
        private readonly RepositorioSecaoControlador repositorioSecaoControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoAlterarNomeSecaoControlador(RepositorioSecaoControlador repositorioSecaoControlador, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSecaoControlador = repositorioSecaoControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeSecaoControlador request, CancellationToken cancellationToken)
        {
            // A null restore means the identity is unknown, and nothing is changed or written.
            SecaoControlador secaoControlador = await repositorioSecaoControlador.Restaurar(new IdentidadeSecaoControlador(request.Identidade), cancellationToken).NoSync();
            if (secaoControlador == null)
                return Resultado.Evento(new SecaoControladorNaoEncontrada(request.Identidade));
            var novoNome = new NomeEntidade(request.NovoNome);
            // The aggregate's own events decide the no-change case. Checking for it before
            // NomeExiste means that resubmitting the current name ends quietly instead of reaching
            // the duplicate lookup.
            DomainEventCollection eventos = secaoControlador.AlterarNome(novoNome);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;
            // Returning here leaves the in-memory rename unsaved, because the unit of work below
            // is never opened.
            if (await repositorioSecaoControlador.NomeExiste(novoNome, cancellationToken).NoSync())
                return Resultado.Evento(new NomeSecaoControladorJaExiste(novoNome.Valor));
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioSecaoControlador.Salvar(secaoControlador, unitOfWork.Context).NoSync();
                // Commit is reached only after Salvar completes. On an exception, the using block
                // disposes the unit of work without a commit.
                unitOfWork.Commit();
            }
            return Resultado.Evento(new NomeSecaoControladorAlterado(request.Identidade, request.NovoNome));
        }
    }
}
