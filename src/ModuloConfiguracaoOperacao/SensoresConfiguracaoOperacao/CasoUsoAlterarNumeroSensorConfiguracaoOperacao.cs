/*
 * Changes the sensor number of one sensor in an operation configuration: restore, change in the
 * aggregate, then save inside a unit of work. A null restore returns a not-found event, and an
 * aggregate report of no change returns no events; either exit leaves storage untouched. Unlike
 * the name change, no uniqueness lookup runs for the new number, so any number the aggregate
 * accepts is saved.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao
{
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;    
    
    
    internal sealed class CasoUsoAlterarNumeroSensorConfiguracaoOperacao : CommandHandler<AlterarNumeroSensorConfiguracaoOperacao>
    {
        private readonly RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroSensorConfiguracaoOperacao(RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorConfiguracaoOperacao = repositorioSensorConfiguracaoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroSensorConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            var identidadeConfiguracaoOperacao     = new IdentidadeConfiguracaoOperacao(request.IdentidadeConfiguracaoOperacao);
            var identidadeEventoSensor             = new Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento.IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            // The lookup key is the composite of configuration identity and event-sensor identity
            // taken from the request.
            var sensorConfiguracaoOperacao = await repositorioSensorConfiguracaoOperacao.Restaurar(new IdentidadeSensorConfiguracaoOperacao(identidadeConfiguracaoOperacao, 
                                                                                                                                  identidadeEventoSensor),
                                                                                         cancellationToken).NoSync();

            if (sensorConfiguracaoOperacao == null)
            {
                return Resultado.Evento(new SensorConfiguracaoOperacaoNaoEncontrado(request.IdentidadeConfiguracaoOperacao, request.IdentidadeEventoSensor));
            }

            var novoNumeroSensor           = new NumeroSensor(request.NovoNumeroSensor);

            // This changes the restored aggregate in memory; only the Salvar call below makes the
            // change durable.
            var eventos = sensorConfiguracaoOperacao.AlterarNumeroSensor(novoNumeroSensor);

            // A request whose number equals the current one is detected by the event type the
            // aggregate emits. It returns no events without opening a unit of work.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Begin, Salvar with the unit's Context, and Commit must run in this order. An
            // exception in Salvar skips Commit, while the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioSensorConfiguracaoOperacao.Salvar(sensorConfiguracaoOperacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The reported new number is the request value, not a value read back from the
            // aggregate.
            return Resultado.Evento(new NumeroSensorConfiguracaoOperacaoAlterado(request.IdentidadeConfiguracaoOperacao, request.IdentidadeEventoSensor,
                                                                                 request.NovoNumeroSensor));
        }
    }
}
