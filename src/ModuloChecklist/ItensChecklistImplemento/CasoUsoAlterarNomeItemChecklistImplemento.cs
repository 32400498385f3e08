/*
 * Renames a checklist item for implements, following the same order of steps as the vehicle
 * checklist rename. The handler restores the item by identity, applies the new name on the
 * aggregate, checks the name for uniqueness in the repository, and persists through a unit of work
 * only when every check passes. Not-found and duplicate-name cases each return a single event, and
 * an unchanged name returns no event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistImplemento
{
    internal sealed class CasoUsoAlterarNomeItemChecklistImplemento : CommandHandler<AlterarNomeItemChecklistImplemento>
    {
        readonly RepositorioItemChecklistImplemento repositorioItemChecklistImplemento;

        readonly UnitOfWorkFactory                 unitOfWorkFactory;

        public CasoUsoAlterarNomeItemChecklistImplemento(RepositorioItemChecklistImplemento repositorioItemChecklistImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioItemChecklistImplemento = repositorioItemChecklistImplemento;
            this.unitOfWorkFactory                  = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeItemChecklistImplemento request, CancellationToken cancellationToken)
        {
            // The raw integer identity from the command is wrapped before lookup; a null item
            // becomes an ItemChecklistImplementoNaoEncontrado event.
            ItemChecklistImplemento itemChecklistImplemento = await repositorioItemChecklistImplemento.Restaurar(new IdentidadeItemChecklistImplemento(request.Identidade), cancellationToken).NoSync();

            if (itemChecklistImplemento == null)
                return Resultado.Evento(new ItemChecklistImplementoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            DomainEventCollection eventos = itemChecklistImplemento.AlterarNome(nomeEntidade);

            // An unchanged name is detected from the events the aggregate returns, not by
            // comparing strings here. This must run before NomeExiste, or the item's own current
            // name would be reported as already taken.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Only the name check stands between the mutated aggregate and the save, so a
            // duplicate leaves the stored item with its old name.
            if (await repositorioItemChecklistImplemento.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeItemChecklistImplementoJaExiste(nomeEntidade.Valor));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // The unit of work is begun before Salvar so the write runs in its context, and
                // Commit makes it final before the using block disposes it.
                await unitOfWork.Begin().NoSync();
                await repositorioItemChecklistImplemento.Salvar(itemChecklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event echoes the request's identity and raw name rather than the aggregate's
            // values.
            return Resultado.Evento(new NomeItemChecklistImplementoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
