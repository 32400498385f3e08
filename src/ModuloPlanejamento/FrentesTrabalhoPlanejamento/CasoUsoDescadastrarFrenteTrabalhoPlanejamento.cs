/*
 * Handles the command that removes the link between a work front and a planning. It rebuilds the
 * composite identity from the request's two integers, restores the link through the repository and
 * removes it within a unit of work. When no link is found, a not-found event is returned and
 * nothing is written.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Infrastructure.DependencyInversion;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoPlanejamento
{
    internal sealed class CasoUsoDescadastrarFrenteTrabalhoPlanejamento : CommandHandler<DescadastrarFrenteTrabalhoPlanejamento>
    {
        private readonly Bus bus;
        private readonly RepositorioFrenteTrabalhoPlanejamento repositorioFrenteTrabalhoPlanejamento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarFrenteTrabalhoPlanejamento(Bus bus, RepositorioFrenteTrabalhoPlanejamento repositorioFrenteTrabalhoPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioFrenteTrabalhoPlanejamento = repositorioFrenteTrabalhoPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrenteTrabalhoPlanejamento request, CancellationToken cancellationToken)
        {
            // The typed ids are built directly from the request. No separate existence check is
            // made on the work front or planning; only the link is looked up.
            var identidade = new IdentidadeFrenteTrabalhoPlanejamento(new IdentidadeFrenteTrabalho(request.IdentidadeFrenteTrabalho), new IdentidadePlanejamento(request.IdentidadePlanejamento));
            // Restaurar runs before and outside the unit of work, receiving just the cancellation
            // token.
            var frenteTrabalhoPlanejamento = await repositorioFrenteTrabalhoPlanejamento.Restaurar(identidade, cancellationToken).NoSync();
            // Null from Restaurar is the not-found signal, and the event echoes the request's raw
            // integers.
            if (frenteTrabalhoPlanejamento == null)
                return Resultado.Evento(new FrenteTrabalhoPlanejamentoNaoEncontrado(request.IdentidadeFrenteTrabalho, request.IdentidadePlanejamento));

            // Begin must complete before Remover uses the context, and Commit runs only after the
            // removal is awaited.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrenteTrabalhoPlanejamento.Remover(frenteTrabalhoPlanejamento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The success event reuses the request's integers rather than values read from the
            // removed aggregate.
            return Resultado.Evento(new FrenteTrabalhoPlanejamentoDescadastrado(request.IdentidadeFrenteTrabalho, request.IdentidadePlanejamento));
        }
    }
}
