/*
 * Registers a new sensor under an operation configuration, linking it to an existing event sensor.
 * Handle first converts the name and number into the Atributos pair, then runs PreValidacao, which
 * returns either a duplicate-name event or null. It next confirms that the operation configuration
 * and the event sensor both exist, each returning its own not-found event when absent. Only when
 * every check passes does the private Handle overload build the aggregate, add it inside a unit of
 * work and report values read back from it. The first failing check is the only event returned.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao
{
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresConfiguracaoOperacao.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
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
    
    
    internal sealed class CasoUsoCadastrarSensorConfiguracaoOperacao : CommandHandler<CadastrarSensorConfiguracaoOperacao>
    {
        private readonly RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao;
        private readonly RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao;
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarSensorConfiguracaoOperacao(RepositorioSensorConfiguracaoOperacao repositorioSensorConfiguracaoOperacao, 
                                                          RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao,
                                                          RepositorioEventoSensor repositorioEventoSensor,
                                                          UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorConfiguracaoOperacao = repositorioSensorConfiguracaoOperacao;
            this.repositorioConfiguracaoOperacao       = repositorioConfiguracaoOperacao;
            this.repositorioEventoSensor               = repositorioEventoSensor;
            this.unitOfWorkFactory                     = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarSensorConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            // Name and number are converted before any repository call, so the name check and the
            // new aggregate use the same converted values.
            var atributos = new Atributos(request.Nome, request.NumeroSensor);

            // A null result means the name is free. Any non-null result is already the finished
            // response and is returned as it is.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
            {
                return erros;
            }

            var identidadeConfiguracaoOperacao = new Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao.IdentidadeConfiguracaoOperacao(request.IdentidadeConfiguracaoOperacao);

            // Only existence is asked for; the configuration aggregate itself is neither loaded
            // nor modified.
            var configuracaoOperacaoFoiEncontrada = await repositorioConfiguracaoOperacao.Existe(identidadeConfiguracaoOperacao, cancellationToken).NoSync();

            if (!configuracaoOperacaoFoiEncontrada) return Resultado.Evento(new ConfiguracaoOperacaoNaoEncontrada(request.IdentidadeConfiguracaoOperacao));

            var identidadeEventoSensor = new Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento.IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var eventoSensorFoiEncontrado = await repositorioEventoSensor.Existe(identidadeEventoSensor, cancellationToken).NoSync();

            // This runs after the configuration check, so a request where both are missing reports
            // only the configuration as not found.
            if (!eventoSensorFoiEncontrado) return Resultado.Evento(new EventoSensorNaoEncontrado(request.IdentidadeEventoSensor));

            var identidade = new IdentidadeSensorConfiguracaoOperacao(identidadeConfiguracaoOperacao, identidadeEventoSensor);

            // This delegates to the private overload with the composite identity, and the public
            // Handle does no persistence of its own.
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null rather than an empty sequence on success, which is what the caller's null
        /// test relies on.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioSensorConfiguracaoOperacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
            {
                return Resultado.Evento(new NomeSensorConfiguracaoOperacaoJaExiste(atributos.Nome.Valor));
            }
            return null;
        }

        /// <summary>
        /// Builds and stores the aggregate. It assumes every check in the public Handle has already
        /// passed and performs none itself.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeSensorConfiguracaoOperacao               identidade,
            Atributos                                          atributos,
            CancellationToken cancellationToken)
        {
            var sensorConfiguracaoOperacao = new SensorConfiguracaoOperacao(identidade, atributos.Nome, atributos.NumeroSensor);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Adicionar is used here for a new aggregate, where the change use cases call
                // Salvar. If it throws, Commit is skipped and the unit of work is still disposed.
                await repositorioSensorConfiguracaoOperacao.Adicionar(sensorConfiguracaoOperacao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // Every value in the event is read back from the aggregate, so it reflects what the
            // constructor stored rather than the raw request.
            return Resultado.Evento(new SensorConfiguracaoOperacaoCadastrado(sensorConfiguracaoOperacao.Identidade.ConfiguracaoOperacao.Valor, 
                                                                             sensorConfiguracaoOperacao.Identidade.EventoSensor.Valor,
                                                                             sensorConfiguracaoOperacao.Nome.Valor, 
                                                                             sensorConfiguracaoOperacao.NumeroSensor.Valor));
        }

        /// <summary>
        /// Readonly struct that pairs the converted name and number, so they pass between
        /// PreValidacao and the private Handle as one value.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly NumeroSensor NumeroSensor;

            public Atributos(string nome, int numeroSensor)
            {
                Nome = new NomeEntidade(nome);
                NumeroSensor = new NumeroSensor(numeroSensor);
            }
        }
    }
}
