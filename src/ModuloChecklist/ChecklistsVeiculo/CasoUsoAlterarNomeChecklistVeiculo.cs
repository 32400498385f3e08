/*
 * Renames a vehicle checklist and reports the outcome as event messages. The handler restores the
 * aggregate, asks it to take the new name, checks that no other checklist uses that name, and only
 * then opens a unit of work to save. Each early exit returns one event (not found, name taken) or
 * no event at all, and nothing is written in those cases.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsVeiculo
{
    internal sealed class CasoUsoAlterarNomeChecklistVeiculo : CommandHandler<AlterarNomeChecklistVeiculo>
    {
        readonly RepositorioChecklistVeiculo repositorioChecklistVeiculo;

        readonly UnitOfWorkFactory          unitOfWorkFactory;

        public CasoUsoAlterarNomeChecklistVeiculo(RepositorioChecklistVeiculo repositorioChecklistVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioChecklistVeiculo = repositorioChecklistVeiculo;
            this.unitOfWorkFactory           = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeChecklistVeiculo request, CancellationToken cancellationToken)
        {
            // A null result is answered with a not-found event instead of going on.
            ChecklistVeiculo checklistVeiculo = await repositorioChecklistVeiculo.Restaurar(new IdentidadeChecklistVeiculo(request.Identidade), cancellationToken).NoSync();

            if (checklistVeiculo == null)
                return Resultado.Evento(new ChecklistVeiculoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            DomainEventCollection eventos = checklistVeiculo.AlterarNome(nomeEntidade);

            // The aggregate reports an unchanged name with a NenhumaAlteracaoFoiRealizada event.
            // Returning here, before the uniqueness query, means renaming a checklist to its
            // current name does nothing instead of being rejected as a duplicate of itself.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The in-memory aggregate already holds the new name here, but it is only saved
            // further down, so rejecting at this point leaves stored data as it was.
            if (await repositorioChecklistVeiculo.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeChecklistVeiculoJaExiste(nomeEntidade.Valor));

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin must come before Salvar, because the repository writes through
                // unitOfWork.Context.
                await unitOfWork.Begin().NoSync();
                await repositorioChecklistVeiculo.Salvar(checklistVeiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeChecklistVeiculoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
