/*
 * Renames a vehicle checklist item by restoring it, letting the aggregate apply the new name, and
 * saving it inside a unit of work. The rename stops early when the aggregate reports no change,
 * and it is refused when the new name already exists in the repository. Every outcome is returned
 * as events rather than thrown.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Solribex.Dominio.Modelo;
using Solribex.Domain.Model;
using Solribex.Domain.Application;

using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;

using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistVeiculo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;

using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Eventos;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistVeiculo
{
    internal sealed class CasoUsoAlterarNomeItemChecklistVeiculo : CommandHandler<AlterarNomeItemChecklistVeiculo>
    {
        private readonly RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeItemChecklistVeiculo(RepositorioItemChecklistVeiculo repositorioItemChecklistVeiculo,
                                          UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioItemChecklistVeiculo = repositorioItemChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeItemChecklistVeiculo request, CancellationToken cancellationToken)
        {
            // A null result means no item has this identity, and that is reported as an event
            // instead of being thrown.
            var itemChecklistVeiculo =
                await repositorioItemChecklistVeiculo.Restaurar(new IdentidadeItemChecklistVeiculo(request.Identidade), cancellationToken).NoSync();

            if (itemChecklistVeiculo == null)
                return Resultado.Evento(
                    new ItemChecklistVeiculoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            // The aggregate is changed only in memory here. Nothing reaches storage until Salvar
            // runs below, so the early returns leave stored data untouched.
            var eventos = itemChecklistVeiculo.AlterarNome(nomeEntidade);

            // This check runs before the name lookup. Renaming an item to the name it already has
            // therefore ends with no events and never reaches the duplicate-name check.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            var nomeFoiEncontrado = await repositorioItemChecklistVeiculo.NomeExiste(nomeEntidade, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(
                    new NomeItemChecklistVeiculoJaExiste(nomeEntidade.Valor));

            // Commit is the last step in the block. If Begin or Salvar throws, Commit is skipped
            // and the unit of work is still disposed.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioItemChecklistVeiculo.Salvar(itemChecklistVeiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event is built from the request values, not from the events the aggregate
            // returned.
            return Resultado.Evento(
                    new NomeItemChecklistVeiculoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
