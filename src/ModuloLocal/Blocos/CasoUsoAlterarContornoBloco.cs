/*
 * Handles the command that replaces a block's contour. It loads the block, wraps the incoming
 * points in a Geometria, and lets the aggregate decide whether anything changed. A missing block
 * yields BlocoNaoEncontrado and an unchanged contour yields no events; neither path writes
 * anything. Otherwise Begin, Salvar and Commit run on one unit of work before
 * ContornoBlocoAlterado is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Blocos
{
    internal sealed class CasoUsoAlterarContornoBloco
        : CommandHandler<AlterarContornoBloco>
    {
        private readonly RepositorioBloco repositorioBloco;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarContornoBloco(
            RepositorioBloco repositorioBloco,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioBloco = repositorioBloco;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarContornoBloco request, CancellationToken cancellationToken)
        {
            var bloco = await this.repositorioBloco.Restaurar(new IdentidadeBloco(request.Identidade), cancellationToken).NoSync();
            if (bloco == null)
                return Resultado.Evento(new BlocoNaoEncontrado(request.Identidade));

            // A null NovoContorno reaches the aggregate as a null Geometria. Otherwise the points
            // are copied into an array that backs the new Geometria.
            var contorno = request.NovoContorno is null
                ? null
                : new Geometria(request.NovoContorno.ToArray());

            var eventos = bloco.AlterarContorno(contorno);

            // Stopping here means no unit of work is opened when the contour matches what the
            // aggregate already holds.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // If Salvar throws, Commit is skipped and the using block still disposes the unit of
            // work.
            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioBloco.Salvar(bloco, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event carries a new array copy of the requested points, or null when no points
            // were sent.
            return Resultado.Evento(new ContornoBlocoAlterado(request.Identidade, request.NovoContorno?.ToArray()));
        }
    }
}
