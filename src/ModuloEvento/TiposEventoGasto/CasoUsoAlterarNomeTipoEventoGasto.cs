/*
 * Renames an expense event type in response to a command and reports every outcome as event
 * messages rather than exceptions. The aggregate is restored from the repository, asked to change
 * its name, and checked against existing names. Only then is it saved inside a unit of work, so
 * each early exit returns before anything is written.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoGasto.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoGasto
{
    internal sealed class CasoUsoAlterarNomeTipoEventoGasto : CommandHandler<AlterarNomeTipoEventoGasto>
    {
        private readonly RepositorioTipoEventoGasto repositorioTipoEventoGasto;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoEventoGasto(RepositorioTipoEventoGasto repositorioTipoEventoGasto,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoEventoGasto = repositorioTipoEventoGasto;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoEventoGasto request,
            CancellationToken cancellationToken)
        {
            // A null result means no aggregate has that identity, which ends the command with a
            // not-found event and nothing saved.
            var categoriaEventoGasto = await repositorioTipoEventoGasto
                .Restaurar(new IdentidadeTipoEventoGasto(request.Identidade), cancellationToken).NoSync();
            if (categoriaEventoGasto is null)
                return Resultado.Evento(new TipoEventoGastoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            // The aggregate is asked first so that an unchanged name can short-circuit with no
            // events; otherwise the uniqueness check below would find the type's own current name
            // and report a conflict.
            var eventos = categoriaEventoGasto.AlterarNome(nomeEntidade);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The in-memory aggregate already carries the new name here, but it is persisted only
            // after this check passes.
            var nomeEncontrado = await repositorioTipoEventoGasto.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeEncontrado)
                return Resultado.Evento(new NomeTipoEventoGastoJaExiste(nomeEntidade.Valor));

            // Begin, Salvar and Commit run in this order inside the unit of work, which is
            // disposed when the block exits whether or not Commit was reached.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioTipoEventoGasto.Salvar(categoriaEventoGasto, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event echoes the identity and the new name from the request.
            return Resultado.Evento(new NomeTipoEventoGastoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
