/*
 * Renames a stored occupancy event. It restores the aggregate, lets it apply the new name, checks
 * that the name is not already in use, and only then saves it inside a unit of work. Each outcome
 * comes back as a list of events: not found, name already taken, empty for no change, or renamed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao
{
    internal sealed class CasoUsoAlterarNomeEventoOcupacao : CommandHandler<AlterarNomeEventoOcupacao>
    {
        private readonly RepositorioEventoOcupacao repositorioEventoOcupacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeEventoOcupacao(RepositorioEventoOcupacao repositorioEventoOcupacao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoOcupacao = repositorioEventoOcupacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeEventoOcupacao request, CancellationToken cancellationToken)
        {
            EventoOcupacao eventoOcupacao = await repositorioEventoOcupacao.Restaurar(new IdentidadeEventoOcupacao(request.Identidade), cancellationToken).NoSync();

            // A missing aggregate ends the call before any write and returns a not-found event
            // carrying the requested identity.
            if (eventoOcupacao == null)
                return Resultado.Evento(new EventoOcupacaoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            DomainEventCollection eventos = eventoOcupacao.AlterarNome(nomeEntidade);

            // The no-change check runs before the name lookup, so a request that repeats the
            // current name returns no events and never reaches the uniqueness check.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            if (await repositorioEventoOcupacao.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeEventoOcupacaoJaExiste(nomeEntidade.Valor));

            // The save receives the unit's Context and runs after Begin and before Commit. The
            // using block disposes the unit afterwards, including when the save throws.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioEventoOcupacao.Salvar(eventoOcupacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeEventoOcupacaoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
