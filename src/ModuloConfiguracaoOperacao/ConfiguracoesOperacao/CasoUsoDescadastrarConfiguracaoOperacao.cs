/*
 * Unregisters an operation configuration by restoring it by identity and, when it exists, removing
 * it inside a unit of work. A missing configuration is reported as a not-found event. On success
 * the returned event carries the configuration's identity and name. Unlike item removal, no
 * reference count is checked before removing.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ConfiguracoesOperacao
{
    internal sealed class CasoUsoDescadastrarConfiguracaoOperacao : CommandHandler<DescadastrarConfiguracaoOperacao>
    {
        private readonly Bus bus;
        private readonly RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarConfiguracaoOperacao(Bus bus,
                                                       RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao,
                                                       UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioConfiguracaoOperacao = repositorioConfiguracaoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeConfiguracaoOperacao(request.Identidade);

            // A null result stops the handler with the not-found event before any unit of work is
            // created.
            var configuracaoOperacao = await repositorioConfiguracaoOperacao.Restaurar(identidade, cancellationToken).NoSync();

            if (configuracaoOperacao == null)
                return Resultado.Evento(
                    new ConfiguracaoOperacaoNaoEncontrada(request.Identidade));

            // Remover runs before Commit. If Begin or Remover throws, Commit is skipped while the
            // using block still disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioConfiguracaoOperacao.Remover(configuracaoOperacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The name is read from the object restored before removal, so the event can still
            // report it after the removal has been committed.
            return Resultado.Evento(
                new ConfiguracaoOperacaoDescadastrada(request.Identidade,
                                                      configuracaoOperacao.Nome.Valor));
        }
    }
}
