/*
 * Removes a FrenteTrabalhoMicroPlanejamento link by rebuilding its composite identity from the
 * request's two ids, restoring the aggregate, and removing it inside a unit of work. When nothing
 * is restored, it returns a not-found event carrying both ids and opens no unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento
{
    internal sealed class CasoUsoDescadastrarFrenteTrabalhoMicroPlanejamento : CommandHandler<DescadastrarFrenteTrabalhoMicroPlanejamento>
    {
        private readonly Bus bus;
        private readonly RepositorioFrenteTrabalhoMicroPlanejamento repositorioFrenteTrabalhoMicroPlanejamento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarFrenteTrabalhoMicroPlanejamento(Bus bus, RepositorioFrenteTrabalhoMicroPlanejamento repositorioFrenteTrabalhoMicroPlanejamento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioFrenteTrabalhoMicroPlanejamento = repositorioFrenteTrabalhoMicroPlanejamento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarFrenteTrabalhoMicroPlanejamento request, CancellationToken cancellationToken)
        {
            // The pair is built in the same order as in the registration handler, FrenteTrabalho
            // first and MicroPlanejamento second.
            var identidade = new IdentidadeFrenteTrabalhoMicroPlanejamento(new IdentidadeFrenteTrabalho(request.IdentidadeFrenteTrabalho), new IdentidadeMicroPlanejamento(request.IdentidadeMicroPlanejamento));

            // Restoring first lets Remover receive the loaded aggregate rather than just its
            // identity, and it also tells whether the link exists at all.
            var frenteTrabalhoMicroPlanejamento = await repositorioFrenteTrabalhoMicroPlanejamento.Restaurar(identidade, cancellationToken).NoSync();

            if (frenteTrabalhoMicroPlanejamento == default) return Resultado.Evento(new FrenteTrabalhoMicroPlanejamentoNaoEncontrado(request.IdentidadeFrenteTrabalho, request.IdentidadeMicroPlanejamento));

            // Commit runs only if Begin and Remover finish without throwing; the using block
            // disposes the unit of work either way.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioFrenteTrabalhoMicroPlanejamento.Remover(frenteTrabalhoMicroPlanejamento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the request's raw ids rather than reading them from the removed
            // aggregate.
            return Resultado.Evento(new FrenteTrabalhoMicroPlanejamentoDescadastrado(request.IdentidadeFrenteTrabalho, request.IdentidadeMicroPlanejamento));
        }
    }
}
