/*
 * Removes an implement checklist only when nothing refers to it. It loads the aggregate, asks the
 * bus for the sum of references to its identity, and deletes the aggregate inside a unit of work
 * when that sum is zero. A missing checklist and a positive reference count each end the command
 * with a refusal event and no write.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Infrastructure.DependencyInversion.Extensions;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsImplemento
{
    internal sealed class CasoUsoDescadastrarChecklistImplemento :
        CommandHandler<DescadastrarChecklistImplemento>
    {
        private readonly Bus bus;
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarChecklistImplemento(Bus bus, RepositorioChecklistImplemento repositorioChecklistImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarChecklistImplemento request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeChecklistImplemento(request.Identidade);

            ChecklistImplemento checklistImplemento = await this.repositorioChecklistImplemento.Restaurar(identidade, cancellationToken).NoSync();
            // Loading first means a missing checklist is reported as not found before any
            // reference query is sent.
            if (checklistImplemento == null)
                return Resultado.Evento(new ChecklistImplementoNaoEncontrado(request.Identidade));

            SomaReferenciasChecklistImplemento referenciasChecklistImplemento = await CalcularReferenciasChecklistImplemento(identidade, cancellationToken).NoSync();
            // Any positive total blocks removal. For example, a total of 3 returns the not-allowed
            // event, while 0 lets the removal go ahead.
            if (referenciasChecklistImplemento.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarChecklistImplementoComSubordinados(identidade.Valor));
            }

            // The removal gets its own unit of work, created only after both checks pass.
            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioChecklistImplemento.Remover(checklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event echoes the identity value taken from the request.
            return Resultado.Evento(new ChecklistImplementoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Hands the count to whatever handler the bus routes this query to. This class only reads
        /// the Total it gets back.
        /// </summary>
        private Task<SomaReferenciasChecklistImplemento> CalcularReferenciasChecklistImplemento(IdentidadeChecklistImplemento identidade, CancellationToken cancellationToken)
        {
            return this.bus.Send(new ObterSomaReferenciasChecklistImplemento(identidade.Valor), cancellationToken);
        }
    }
}
