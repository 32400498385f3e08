/*
 * Renames an aplicativo. It restores the aggregate by identity, lets the aggregate apply the new
 * name, checks that no other aplicativo already uses that name, and then saves it inside a unit of
 * work. Each rejection path returns one event that names the reason, and nothing is saved in those
 * cases. If the name is unchanged, the handler returns no events and writes nothing. The lookup
 * and the uniqueness query run before the unit of work is opened; only the save uses its context.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Aplicativos
{
    internal sealed class CasoUsoAlterarNomeAplicativo
        : CommandHandler<AlterarNomeAplicativo>
    {
        private readonly RepositorioAplicativo repositorioAplicativo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeAplicativo(RepositorioAplicativo repositorioAplicativo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioAplicativo = repositorioAplicativo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeAplicativo request, CancellationToken cancellationToken)
        {
            // A null result means no aplicativo has this identity, so the handler stops with
            // AplicativoNaoEncontrado before building any value objects.
            var aplicativo = await repositorioAplicativo.Restaurar(new IdentidadeAplicativo(request.Identidade), cancellationToken).NoSync();
            if (aplicativo == null)
                return Resultado.Evento(
                    new AplicativoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            // The aggregate decides whether anything changed. The no-change test comes before
            // NomeExiste, so renaming to the current name returns no events instead of reaching
            // the duplicate check.
            var eventos = aplicativo.AlterarNome(nomeEntidade);
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The event reports nomeEntidade.Valor, the value held by the value object, rather
            // than the raw request string.
            if (await repositorioAplicativo.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(
                    new NomeAplicativoJaExiste(nomeEntidade.Valor));

            // Commit is reached only after Salvar finishes. If Salvar throws, the using block ends
            // without a commit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioAplicativo.Salvar(aplicativo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(
                new NomeAplicativoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
