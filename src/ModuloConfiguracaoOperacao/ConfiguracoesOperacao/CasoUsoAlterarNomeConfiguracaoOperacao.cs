/*
 * Renames an operation configuration by loading it, letting the aggregate apply the new name, and
 * persisting it only when the name really changed and no configuration already uses it. Each
 * outcome comes back as a returned event list: not found, an empty result for no change, name
 * taken, or renamed. The load and the uniqueness lookup run outside any unit of work. Only the
 * save is wrapped in Begin and Commit.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ConfiguracoesOperacao
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoAlterarNomeConfiguracaoOperacao : CommandHandler<AlterarNomeConfiguracaoOperacao>
    {
        private readonly RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeConfiguracaoOperacao(RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioConfiguracaoOperacao = repositorioConfiguracaoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            var configuracaoOperacao = await repositorioConfiguracaoOperacao.Restaurar(new IdentidadeConfiguracaoOperacao(request.Identidade), cancellationToken).NoSync();
            // When the identity is unknown, the command ends with a not-found event and nothing is
            // written.
            if (configuracaoOperacao == null) return Resultado.Evento(new ConfiguracaoOperacaoNaoEncontrada(request.Identidade));
            var nomeEntidade = new NomeEntidade(request.NovoNome);
            var eventos = configuracaoOperacao.AlterarNome(nomeEntidade);
            // The aggregate signals a no-op when the new name equals the current one. Returning
            // here means a repeated name never reaches the uniqueness lookup below and yields an
            // empty result.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            // The new name is already set on the in-memory aggregate at this point. A taken name
            // returns before Salvar, so that change is never persisted.
            if (await repositorioConfiguracaoOperacao.NomeExiste(nomeEntidade, cancellationToken).NoSync()) return Resultado.Evento(new NomeConfiguracaoOperacaoJaExiste(nomeEntidade.Valor));
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioConfiguracaoOperacao.Salvar(configuracaoOperacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event echoes the raw values from the request instead of reading them back from
            // the aggregate.
            return Resultado.Evento(new NomeConfiguracaoOperacaoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
