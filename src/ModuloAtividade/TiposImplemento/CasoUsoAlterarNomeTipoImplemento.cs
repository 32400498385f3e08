/*
 * Handles renaming a TipoImplemento. It restores the aggregate by identity and asks it to apply
 * the new name. It saves the aggregate inside a unit of work only when the aggregate reports a
 * change and no TipoImplemento already holds that name. Each outcome is returned as an event list
 * rather than thrown.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;


namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoAlterarNomeTipoImplemento : CommandHandler<AlterarNomeTipoImplemento>
    {
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoImplemento(RepositorioTipoImplemento repositorioTipoImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoImplemento request, CancellationToken cancellationToken)
        {
            TipoImplemento tipoImplemento = await repositorioTipoImplemento.Restaurar(new
                                                                                      IdentidadeTipoImplemento(request.Identidade),
                                                                                      cancellationToken).NoSync();

            // A missing aggregate ends the command with a not-found event carrying the raw request
            // identity, and nothing is written.
            if (tipoImplemento == null)
                return Resultado.Evento(new TipoImplementoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = tipoImplemento.AlterarNome(nomeEntidade);

            // If the aggregate's event list holds NenhumaAlteracaoFoiRealizada, the handler
            // returns no events and skips both the uniqueness query and the save.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // This check runs after the no-change check, so resubmitting the current name ends
            // above with no events and never reaches this query. The aggregate was already changed
            // in memory, but on this early return it is never saved.
            if (await repositorioTipoImplemento.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeTipoImplementoJaExiste(nomeEntidade.Valor));

            // Salvar runs between Begin and Commit on the unit of work's context, and if Salvar
            // throws, Commit is not reached.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoImplemento.Salvar(tipoImplemento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeTipoImplementoAlterado(request.Identidade, request.NovoNome));
        }

    }
}
