/*
 * Renames a vehicle after checking that the vehicle exists and that no vehicle already uses the
 * new name. The rename is applied to the loaded aggregate first, and the aggregate's own events
 * show whether anything changed. Only a real change is checked for name clashes and saved through
 * a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Extensions;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoAlterarNomeVeiculo : CommandHandler<AlterarNomeVeiculo>
    {
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeVeiculo(RepositorioVeiculo repositorioVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeVeiculo request, CancellationToken cancellationToken)
        {
            Veiculo veiculo = await repositorioVeiculo.Restaurar(
                new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();

            if (veiculo is null)
                return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));

            // The raw request text is wrapped as a NomeEntidade here, before the aggregate sees
            // it.
            var nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = veiculo.AlterarNome(nomeEntidade);
            
            // This test comes before the duplicate-name lookup, so a request that keeps the
            // current name returns no events and never reaches the name check.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // When the name is taken, the aggregate has already been changed in memory but is
            // never saved, so the stored name stays as it was.
            bool nomeJaExiste = await repositorioVeiculo.NomeExiste(nomeEntidade, cancellationToken).NoSync();

            if (nomeJaExiste)
                return Resultado.Evento(new NomeVeiculoJaExiste(nomeEntidade.Valor));

            // The save happens in a unit of work that is begun, used and committed in that order,
            // then disposed.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioVeiculo.Salvar(
                    veiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeVeiculoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
