/*
 * Renames an existing activity type. The handler restores the aggregate by id and asks it to
 * change its name. The domain events that come back decide whether anything more happens. A real
 * change is checked for a name clash, then saved in a unit of work and announced with
 * NomeTipoAtividadeAlterado. A missing type, an unchanged name or a taken name each end the call
 * early without saving.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposAtividade
{
    internal sealed class CasoUsoAlterarNomeTipoAtividade : CommandHandler<AlterarNomeTipoAtividade>
    {
        private readonly RepositorioTipoAtividade repositorioTipoAtividade;
        private readonly UnitOfWorkFactory        unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoAtividade(
            RepositorioTipoAtividade repositorioTipoAtividade,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.repositorioTipoAtividade = repositorioTipoAtividade;
            this.unitOfWorkFactory   = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoAtividade request,
                                                            CancellationToken        cancellationToken)
        {
            TipoAtividade tipoAtividade = await repositorioTipoAtividade
               .Restaurar(
                    new IdentidadeTipoAtividade(request.Identidade),
                    cancellationToken
                ).NoSync();

            // A null restore means no aggregate has that id, so the not-found event carries the
            // raw requested id.
            if (tipoAtividade == null)
                return Resultado.Evento(new TipoAtividadeNaoEncontrada(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            // This changes the in-memory aggregate before the uniqueness check. The early returns
            // below drop that change without saving it.
            DomainEventCollection eventos = tipoAtividade.AlterarNome(nomeEntidade);

            // Testing for no change first means a rename to the current name returns no events
            // before NomeExiste runs. It is therefore never compared against the stored names.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The duplicate-name check runs outside the unit of work, before anything is written.
            bool nomeExiste = await repositorioTipoAtividade.NomeExiste(nomeEntidade, cancellationToken).NoSync();

            if (nomeExiste)
                return Resultado.Evento(new NomeTipoAtividadeJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoAtividade.Salvar(
                    tipoAtividade,
                    unitOfWork.Context
                ).NoSync();

                unitOfWork.Commit();
            }

            // The event is built from the request's raw id and new name, not read back from the
            // aggregate.
            return Resultado.Evento(
                new NomeTipoAtividadeAlterado(
                    request.Identidade,
                    request.NovoNome
                )
            );
        }
    }
}
