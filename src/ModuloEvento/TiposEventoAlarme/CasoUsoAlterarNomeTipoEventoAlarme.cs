/*
 * Renames an alarm event type. It restores the type by identity, applies the name on the
 * aggregate, rejects a no-op or a taken name, then saves inside a unit of work. Outcomes come back
 * as events, not exceptions, and the success event echoes the request's identity and raw new name.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoAlarme.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoAlarme;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoAlarme
{
    internal sealed class CasoUsoAlterarNomeTipoEventoAlarme
        : CommandHandler<AlterarNomeTipoEventoAlarme>
    {
        private readonly RepositorioTipoEventoAlarme repositorioTipoEventoAlarme;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoEventoAlarme(RepositorioTipoEventoAlarme repositorioTipoEventoAlarme, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoEventoAlarme = repositorioTipoEventoAlarme;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarNomeTipoEventoAlarme request, CancellationToken cancellationToken)
        {
            var categoriaEventoAlarme = await repositorioTipoEventoAlarme.Restaurar(new IdentidadeTipoEventoAlarme(request.Identidade), cancellationToken).NoSync();

            // Not-found ends the command before any name object is built.
            if (categoriaEventoAlarme == null) return Resultado.Evento(new TipoEventoAlarmeNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = categoriaEventoAlarme.AlterarNome(nomeEntidade);

            // This test runs before the uniqueness query, so an unchanged name yields no events
            // and never reaches the already-exists outcome.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Returning here leaves the in-memory rename unsaved, so the stored type keeps its old
            // name.
            if (await repositorioTipoEventoAlarme.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeTipoEventoAlarmeJaExiste(nomeEntidade.Valor));

            // Salvar receives the unit of work's context, and Commit runs only when Salvar
            // completes without throwing.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoAlarme.Salvar(categoriaEventoAlarme, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Uses request.NovoNome as given, not the NomeEntidade value.
            return Resultado.Evento(new NomeTipoEventoAlarmeAlterado(request.Identidade, request.NovoNome));
        }
    }
}
