/*
 * Renames a sensor event. It restores the aggregate by identity, lets the aggregate apply the new
 * name, then checks that the name is free and saves it in a unit of work. Each early exit returns
 * a single outcome event instead of throwing: not found, no change, or name already taken.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosSensor
{
    internal sealed class CasoUsoAlterarNomeEventoSensor
        : CommandHandler<AlterarNomeEventoSensor>
    {
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeEventoSensor(RepositorioEventoSensor repositorioEventoSensor, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarNomeEventoSensor request, CancellationToken cancellationToken)
        {
            var eventoSensor = await repositorioEventoSensor.Restaurar(new IdentidadeEventoSensor(request.Identidade), cancellationToken).NoSync();

            // A missing aggregate ends the command here with a not-found event, and nothing else
            // is touched.
            if (eventoSensor == null) return Resultado.Evento(new EventoSensorNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = eventoSensor.AlterarNome(nomeEntidade);

            // This runs before the uniqueness query, so renaming to the current name yields no
            // events rather than a name-already-exists event.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // The aggregate is already renamed in memory at this point, but returning here skips
            // Salvar, so the change is not saved.
            if (await repositorioEventoSensor.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeEventoSensorJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioEventoSensor.Salvar(eventoSensor, unitOfWork.Context).NoSync();

                // Commit is reached only if Salvar completes; an exception leaves the using block
                // without it.
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeEventoSensorAlterado(request.Identidade, request.NovoNome));
        }
    }
}
