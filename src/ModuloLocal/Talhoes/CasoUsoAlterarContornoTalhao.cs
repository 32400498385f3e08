/*
 * Changes the contour of a Talhao: it restores the aggregate, turns the requested points into a
 * Geometria (or null to clear it), and saves only when the aggregate reports a change. A missing
 * Talhao yields TalhaoNaoEncontrado, an unchanged contour yields no event, and a saved change
 * yields ContornoTalhaoAlterado. The save runs as begin, Salvar, commit inside one unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes
{
    internal sealed class CasoUsoAlterarContornoTalhao : CommandHandler<AlterarContornoTalhao>
    {
        private readonly RepositorioTalhao repositorioTalhao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarContornoTalhao(RepositorioTalhao repositorioTalhao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTalhao = repositorioTalhao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarContornoTalhao request, CancellationToken cancellationToken)
        {
            Talhao? talhao = await this.repositorioTalhao.Restaurar
            (
                new IdentidadeTalhao(request.Identidade),
                cancellationToken
            ).NoSync();

            if (talhao is null)
                return Resultado.Evento(new TalhaoNaoEncontrado(request.Identidade));

            // A null NovoContorno passes a null Geometria so the contour is cleared; otherwise the
            // points are materialized into an array, and the null-forgiving operator only
            // suppresses nullability analysis on that array.
            Geometria? contorno = request.NovoContorno is null ? null : new Geometria(request.NovoContorno.ToArray()!);
            DomainEventCollection eventos = talhao.AlterarContorno(contorno);

            // Returning on NenhumaAlteracaoFoiRealizada skips the unit of work when the contour is
            // unchanged.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioTalhao.Salvar(talhao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // ToArray runs again here, so the event carries an array built from the request,
            // separate from the one handed to Geometria.
            return Resultado.Evento(new ContornoTalhaoAlterado(request.Identidade, request.NovoContorno?.ToArray()));
        }
    }
}
