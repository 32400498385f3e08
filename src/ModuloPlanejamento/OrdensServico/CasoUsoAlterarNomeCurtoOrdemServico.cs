/*
 * Changes a service order's short name. The handler restores the aggregate and applies the change
 * in memory. It then checks that no other order already uses the new short name, and only then
 * saves inside a unit of work. Each early exit returns one event or none and leaves storage
 * untouched.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.OrdensServico
{
    internal sealed class CasoUsoAlterarNomeCurtoOrdemServico : CommandHandler<AlterarNomeCurtoOrdemServico>
    {
        private readonly RepositorioOrdemServico repositorioOrdemServico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeCurtoOrdemServico(RepositorioOrdemServico repositorioOrdemServico,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioOrdemServico = repositorioOrdemServico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeCurtoOrdemServico request, 
            CancellationToken cancellationToken)
        {
            var ordemServico = await repositorioOrdemServico
                .Restaurar(new IdentidadeOrdemServico(request.Identidade), cancellationToken).NoSync();

            if (ordemServico is null) return Resultado.Evento(new OrdemServicoNaoEncontrada(request.Identidade));

            // A null NovoNomeCurto is passed to the aggregate as null instead of being wrapped in
            // NomeCurtoEntidade.
            var nomeCurtoEntidade = request.NovoNomeCurto is not null ? new NomeCurtoEntidade(request.NovoNomeCurto) : default;

            var eventos = ordemServico.AlterarNomeCurto(nomeCurtoEntidade);

            // When the aggregate reports that nothing changed, no query or save happens and no
            // events are returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // The && short-circuits, so a null short name never reaches the repository query and
            // can never report a conflict.
            var nomeCurtoFoiEncontrado = nomeCurtoEntidade is not null && await repositorioOrdemServico.NomeCurtoExiste(nomeCurtoEntidade, cancellationToken).NoSync();

            if (nomeCurtoFoiEncontrado) return Resultado.Evento(new NomeCurtoOrdemServicoJaExiste(nomeCurtoEntidade.Valor));

            // Commit runs only if Salvar completes. If Salvar throws, Commit is skipped and the
            // using block still disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioOrdemServico.Salvar(ordemServico, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The reply is built from the request, not from the events that AlterarNomeCurto
            // returned. Those events are used only for the no-change check.
            return Resultado.Evento(new NomeCurtoOrdemServicoAlterado(request.Identidade, request.NovoNomeCurto));
        }
    }
}
