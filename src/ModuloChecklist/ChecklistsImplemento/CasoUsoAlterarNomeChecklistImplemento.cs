/*
 * Registers an implement checklist, changing its name: it loads the aggregate by the request's
 * identity, lets the aggregate apply the new name, then confirms that no checklist already uses
 * that name before saving inside a unit of work. Every exit returns an event list: not found, no
 * events for an unchanged name, name already exists, or renamed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Infrastructure.DependencyInversion.Extensions;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsImplemento
{
    internal sealed class CasoUsoAlterarNomeChecklistImplemento :
        CommandHandler<AlterarNomeChecklistImplemento>
    {
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeChecklistImplemento(RepositorioChecklistImplemento repositorioChecklistImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeChecklistImplemento request, CancellationToken cancellationToken)
        {
            ChecklistImplemento checklistImplemento = await this.repositorioChecklistImplemento.Restaurar(new IdentidadeChecklistImplemento(request.Identidade), cancellationToken).NoSync();
            // A missing checklist ends the command with a not-found event and nothing is written.
            if (checklistImplemento == null)
                return Resultado.Evento(new ChecklistImplementoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            DomainEventCollection eventos = checklistImplemento.AlterarNome(nomeEntidade);
            // The aggregate reports an unchanged name through the events it returns. Returning no
            // events here also keeps an unchanged name out of the uniqueness lookup below, where
            // it could match the checklist's own stored name.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            bool nomeFoiEncontrado = await this.repositorioChecklistImplemento.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeChecklistImplementoJaExiste(nomeEntidade.Valor));

            // The rename is persisted only after both checks pass. The unit of work wraps the save
            // and is disposed when the block ends.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioChecklistImplemento.Salvar(checklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event is built from the raw request values, not from the aggregate's stored
            // name.
            return Resultado.Evento(new NomeChecklistImplementoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
