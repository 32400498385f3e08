/*
 * Handles the command that removes the link between a work front and a service order. It rebuilds
 * the composite identity from the request's two integers, loads the link through the repository
 * and removes it inside a unit of work. A missing link ends the call with a not-found event before
 * any unit of work is opened.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoOrdemServico
{
    internal sealed class CasoUsoDescadastrarFrenteTrabalhoOrdemServico : CommandHandler<DescadastrarFrenteTrabalhoOrdemServico>
    {
        private readonly Bus bus;
        private readonly RepositorioFrenteTrabalhoOrdemServico repositorioFrenteTrabalhoOrdemServico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarFrenteTrabalhoOrdemServico(Bus bus, RepositorioFrenteTrabalhoOrdemServico repositorioFrenteTrabalhoOrdemServico, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioFrenteTrabalhoOrdemServico = repositorioFrenteTrabalhoOrdemServico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrenteTrabalhoOrdemServico request, CancellationToken cancellationToken)
        {
            // Both typed ids come straight from the request. Unlike registration, neither the work
            // front nor the service order is checked on its own; only the link itself is looked
            // up.
            var identidade = new IdentidadeFrenteTrabalhoOrdemServico(new IdentidadeFrenteTrabalho(request.IdentidadeFrenteTrabalho), new IdentidadeOrdemServico(request.IdentidadeOrdemServico));
            // The lookup runs outside the unit of work and gets only the cancellation token.
            var frenteTrabalhoOrdemServico = await repositorioFrenteTrabalhoOrdemServico.Restaurar(identidade, cancellationToken).NoSync();
            // Null from Restaurar is the not-found signal, and the event echoes the request's
            // integers.
            if (frenteTrabalhoOrdemServico == null)
                return Resultado.Evento(new FrenteTrabalhoOrdemServicoNaoEncontrado(request.IdentidadeFrenteTrabalho, request.IdentidadeOrdemServico));

            // Remover receives the restored aggregate and the unit of work's context. Begin must
            // finish first, and Commit is called only after the removal has been awaited.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalhoOrdemServico.Remover(frenteTrabalhoOrdemServico, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event reuses the request integers rather than reading them from the
            // removed aggregate.
            return Resultado.Evento(new FrenteTrabalhoOrdemServicoDescadastrado(request.IdentidadeFrenteTrabalho, request.IdentidadeOrdemServico));
        }
    }
}
