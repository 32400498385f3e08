/*
 * Two command handlers register and unregister a sensor tied to a product application section,
 * keyed by a composite identity of section and event sensor. Registration checks in a fixed order
 * that the name is unused, the section exists and the event sensor exists. It returns the first
 * failure as a single event and writes nothing until all checks pass. It then builds the aggregate
 * and adds it in a unit of work using Begin, Adicionar and Commit. Unregistration restores the
 * aggregate, returns a not-found event when it is missing, removes it in a unit of work, and
 * reports the removed sensor's name and number taken from the restored instance.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresSecaoProdutoAplicacao
{
    /// <summary>
    ///  Caso de uso cadastrar sensor secao produto aplicacao. Classe de modelo de DDD
    /// </summary>
    internal sealed class CasoUsoCadastrarSensorSecaoProdutoAplicacao : CommandHandler<CadastrarSensorSecaoProdutoAplicacao>
    {
        /// <summary>
        /// Repositorio sensor secao produto aplicacao
        /// </summary>
        private readonly RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao;
        /// <summary>
        /// Repositorio secao produto aplicacao
        /// </summary>
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        /// <summary>
        /// Repositorio Evento sensor
        /// </summary>
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        /// <summary>
        /// Fabrica Unidade De Trabalho
        /// </summary>
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarSensorSecaoProdutoAplicacao(RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao, RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao, RepositorioEventoSensor repositorioEventoSensor, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorSecaoProdutoAplicacao = repositorioSensorSecaoProdutoAplicacao;
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        ///  Executa asynchronous operation caso uso cadastrar sensor secao produto aplicacao
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarSensorSecaoProdutoAplicacao request, CancellationToken cancellationToken)
        {
            // The name and number value objects are built from the raw request before any
            // repository call, so the same NomeEntidade serves both the name query and the new
            // aggregate.
            var atributos = new Atributos(request.Nome, request.NumeroSensor);

            // PreValidacao signals success with null, so the null test decides whether to
            // continue. A non-null result, even an empty one, ends the handler and is returned as
            // its result.
            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidadeSecaoProdutoAplicacao = new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao);

            // Only the existence of the section is queried. The section aggregate is never loaded
            // or changed.
            bool secaoProdutoAplicacaoFoiEncontrada = await repositorioSecaoProdutoAplicacao.Existe(identidadeSecaoProdutoAplicacao, cancellationToken).NoSync();
            if (!secaoProdutoAplicacaoFoiEncontrada) return Resultado.Evento(new SecaoProdutoAplicacaoNaoEncontrada(request.IdentidadeSecaoProdutoAplicacao));

            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);
            // This check runs only after the section check has passed, so a request with both
            // identifiers unknown reports only the missing section.
            bool eventoSensorFoiEncontrado = await repositorioEventoSensor.Existe(identidadeEventoSensor, cancellationToken).NoSync();
            if (!eventoSensorFoiEncontrado) return Resultado.Evento(new EventoSensorNaoEncontrado(request.IdentidadeEventoSensor));

            // The composite key is built only after both of its parts have been confirmed to
            // exist.
            var identidade = new IdentidadeSensorSecaoProdutoAplicacao(identidadeSecaoProdutoAplicacao, identidadeEventoSensor);

            // This call resolves to the private overload by its argument types and does the
            // creation and the save.
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        ///  Pre validacao
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            // The query receives only the name, with no section or event sensor, and a match turns
            // into the name conflict event.
            bool nomeFoiEncontrado = await repositorioSensorSecaoProdutoAplicacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new NomeSensorSecaoProdutoAplicacaoJaExiste(atributos.Nome.Valor));

            // Null means no conflict. Returning an empty collection here would instead stop the
            // caller with no events and nothing saved.
            return null;
        }

        /// <summary>
        ///  Executa asynchronous operation
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeSensorSecaoProdutoAplicacao identidade, Atributos atributos, CancellationToken cancellationToken)
        {

            // The aggregate is created from the checked identity and attributes. No query is made
            // for an existing sensor with the same section and event sensor pair before Adicionar.
            var sensorSecaoProdutoAplicacao = new SensorSecaoProdutoAplicacao(identidade, atributos.Nome, atributos.NumeroSensor);

            // The order is Begin, then Adicionar with the unit's Context, then Commit. If
            // Adicionar throws, Commit is skipped and the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSensorSecaoProdutoAplicacao.Adicionar(sensorSecaoProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Unlike the other handlers, this event reads its values back from the new aggregate's
            // value objects rather than from the request.
            return Resultado.Evento(new SensorSecaoProdutoAplicacaoCadastrado(sensorSecaoProdutoAplicacao.Identidade.SecaoProdutoAplicacao.Valor, sensorSecaoProdutoAplicacao.Identidade.EventoSensor.Valor, sensorSecaoProdutoAplicacao.Nome.Valor, sensorSecaoProdutoAplicacao.NumeroSensor.Valor));
        }

        /// <summary>
        ///  Atributos. Classe de modelo de DDD
        /// </summary>
        private readonly struct Atributos
        {

            /// <summary>
            ///  Nome somente leitura
            /// </summary>
            public readonly NomeEntidade Nome;
            /// <summary>
            ///  Numero sensor somente leitura
            /// </summary>
            public readonly NumeroSensor NumeroSensor;

            /// <summary>
            /// The struct groups the two value objects so that PreValidacao and the private Handle
            /// receive them already constructed.
            /// </summary>
            public Atributos(string nome, int numeroSensor)
            {
                Nome = new NomeEntidade(nome);
                NumeroSensor = new NumeroSensor(numeroSensor);
            }
        }
    }

    /// <summary>
    ///  Caso de uso descadastrar sensor secao produto aplicacao. Classe de modelo de DDD
    /// </summary>
    internal sealed class CasoUsoDescadastrarSensorSecaoProdutoAplicacao : CommandHandler<DescadastrarSensorSecaoProdutoAplicacao>
    {
        /// <summary>
        /// barramento
        /// </summary>
        private readonly Bus bus;
        /// <summary>
        /// Repositorio sensor secao produto aplicacao
        /// </summary>
        private readonly RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao;
        /// <summary>
        /// Fabrica Unidade De Trabalho
        /// </summary>
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarSensorSecaoProdutoAplicacao(Bus bus, RepositorioSensorSecaoProdutoAplicacao repositorioSensorSecaoProdutoAplicacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioSensorSecaoProdutoAplicacao = repositorioSensorSecaoProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        ///  Executa asynchronous operation caso uso descadastrar sensor secao produto aplicacao
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarSensorSecaoProdutoAplicacao request, CancellationToken cancellationToken)
        {
            var identidadeSecaoProdutoAplicacao = new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var identidade = new IdentidadeSensorSecaoProdutoAplicacao(identidadeSecaoProdutoAplicacao, identidadeEventoSensor);

            // Restoring the aggregate both confirms that it exists and keeps its name and number
            // available for the event after removal.
            SensorSecaoProdutoAplicacao sensorSecaoProdutoAplicacao = await repositorioSensorSecaoProdutoAplicacao.Restaurar(identidade, cancellationToken).NoSync();
            if (sensorSecaoProdutoAplicacao == null)
            {
                return Resultado.Evento(new SensorSecaoProdutoAplicacaoNaoEncontrado(request.IdentidadeSecaoProdutoAplicacao, request.IdentidadeEventoSensor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Remover receives the restored instance, not just its identity, together with the
                // unit's Context.
                await repositorioSensorSecaoProdutoAplicacao.Remover(sensorSecaoProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Name and number are read from the instance restored before Remover, and the
            // identifiers come from the request.
            return Resultado.Evento(new SensorSecaoProdutoAplicacaoDescadastrado(request.IdentidadeSecaoProdutoAplicacao, request.IdentidadeEventoSensor, sensorSecaoProdutoAplicacao.Nome.Valor, sensorSecaoProdutoAplicacao.NumeroSensor.Valor));
        }
    }
}
