/*
 * Renames an existing fleet: it restores the fleet aggregate, applies the new name, and saves only
 * when the name actually changed and no fleet already uses it. Each outcome comes back as an event
 * list: fleet not found, empty for no change, name already in use, or the rename. The save runs
 * inside a unit of work that is begun before the repository write and committed after it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Frotas
{
    internal sealed class CasoUsoAlterarNomeFrota : CommandHandler<AlterarNomeFrota>
    {
        private readonly RepositorioFrota repositorioFrota;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeFrota(RepositorioFrota repositorioFrota, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrota = repositorioFrota;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeFrota request, CancellationToken cancellationToken)
        {
            var frota = await repositorioFrota.Restaurar(new IdentidadeFrota(request.Identidade), cancellationToken).NoSync();

            if (frota == null)
                return Resultado.Evento(new FrotaNaoEncontrada(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            // The rename is applied to the in-memory aggregate before the duplicate check. If that
            // check fails below, nothing is saved and the change is simply dropped.
            var eventos = frota.AlterarNome(nomeEntidade);

            // This runs before the duplicate lookup. Resubmitting the fleet's current name
            // therefore ends with no event instead of possibly being reported as a name already in
            // use.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            if (await repositorioFrota.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeFrotaJaExiste(nomeEntidade.Valor));

            // If an exception occurs before Commit, the using block disposes the unit of work
            // without committing it.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrota.Salvar(frota, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeFrotaAlterado(request.Identidade, request.NovoNome));
        }
    }
}
