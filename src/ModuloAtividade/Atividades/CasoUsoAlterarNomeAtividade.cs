using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades
{
    internal sealed class CasoUsoAlterarNomeAtividade
        : CommandHandler<AlterarNomeAtividade>
    {
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeAtividade(RepositorioAtividade repositorioAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioAtividade = repositorioAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeAtividade request, CancellationToken cancellationToken)
        {
            var atividade = await repositorioAtividade.Restaurar(new IdentidadeAtividade(request.Identidade), cancellationToken).NoSync();
            // A null result from Restaurar is treated as not found and ends the handler before the
            // name is built.
            if (atividade == null)
                return Resultado.Evento(
                    new AtividadeNaoEncontrada(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            
            // The no-change test comes before NomeExiste, so submitting the atividade's current
            // name returns no events instead of reaching the duplicate check.
            var eventos = atividade.AlterarNome(nomeEntidade);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The check runs only when the name actually changes. The event reports the value
            // object's Valor, not the raw request string.
            if (await repositorioAtividade.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(
                    new NomeAtividadeJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin, Salvar and Commit must run in this order. If Salvar throws, the using
                // block exits without committing.
                await unitOfWork.Begin().NoSync();
                await repositorioAtividade.Salvar(atividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event echoes the identity and name exactly as they appeared in the
            // request.
            return Resultado.Evento(
                new NomeAtividadeAlterado(request.Identidade, request.NovoNome));
        }
    }
}
