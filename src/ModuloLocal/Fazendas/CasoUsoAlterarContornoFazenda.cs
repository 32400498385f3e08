/*
 * Changes a farm's contour in response to a command, following the same steps as the area change.
 * The handler restores the farm by identity and answers with a not-found event if it is absent. It
 * wraps the optional list of points in a Geometria and asks the aggregate to apply it. If the
 * aggregate reports no change, nothing is persisted. Otherwise the farm is saved in a unit of work
 * and a contour-changed event is returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

// ReSharper disable ConvertIfStatementToNullCoalescingAssignment

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas
{
    internal sealed class CasoUsoAlterarContornoFazenda :
        CommandHandler<AlterarContornoFazenda>
    {
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarContornoFazenda(
            RepositorioFazenda repositorioFazenda,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarContornoFazenda request, CancellationToken cancellationToken)
        {
            var fazenda = await repositorioFazenda.Restaurar(new IdentidadeFazenda(request.Identidade), cancellationToken).NoSync();

            if (fazenda == null) return Resultado.Evento(new FazendaNaoEncontrada(request.Identidade));

            // A null contour is passed to the aggregate as a null Geometria; otherwise the points
            // are copied into a new array before wrapping.
            var contorno = request.NovoContorno == null ? null : new Geometria(request.NovoContorno.ToArray());

            var eventos = fazenda.AlterarContorno(contorno);

            // A no-change result returns no events and avoids opening a transaction.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // The transaction must begin before the save uses unitOfWork.Context; Commit is
                // reached only when Salvar does not throw.
                await unitOfWork.Begin().NoSync();

                await repositorioFazenda.Salvar(fazenda, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event gets its own array copy of the requested points, or null when none were
            // sent.
            return Resultado.Evento(new ContornoFazendaAlterado(
                identidade: request.Identidade,
                novoContorno: request.NovoContorno?.ToArray()
            ));
        }
    }
}
