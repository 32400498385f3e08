/*
 * Renames an implement after checking that the new name is not used by another implement. It loads
 * the aggregate, applies the name, returns no events on a no-op, rejects duplicates, and saves the
 * rest in a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Implementos
{
    internal sealed class CasoUsoAlterarNomeImplemento
        : CommandHandler<AlterarNomeImplemento>
    {
        private readonly RepositorioImplemento repositorioImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeImplemento(
            RepositorioImplemento repositorioImplemento,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioImplemento = repositorioImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeImplemento request, CancellationToken cancellationToken)
        {
            var implemento = await repositorioImplemento.Restaurar(new IdentidadeImplemento(request.Identidade), cancellationToken)
                .NoSync();

            if (implemento is null)
                return Resultado.Evento(new ImplementoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            var eventos = implemento.AlterarNome(nomeEntidade);

            // This no-op test runs before the uniqueness query, so resubmitting the current name
            // yields no events rather than NomeImplementoJaExiste, which the implement's own name
            // would otherwise trigger.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // When the name is taken, the aggregate has already been changed in memory, but it is
            // never saved, so the stored state is untouched.
            var existe = await repositorioImplemento
                .NomeExiste(nomeEntidade, cancellationToken)
                .NoSync();
            if (existe)
                return Resultado.Evento(new NomeImplementoJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Begin opens the work before Salvar uses its context; Commit makes the save
                // final.
                await unitOfWork.Begin().NoSync();
                await repositorioImplemento.Salvar(implemento, unitOfWork.Context)
                    .NoSync();
                unitOfWork.Commit();
            }
            // The event carries the requested name string as received.
            return Resultado.Evento(new NomeImplementoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
