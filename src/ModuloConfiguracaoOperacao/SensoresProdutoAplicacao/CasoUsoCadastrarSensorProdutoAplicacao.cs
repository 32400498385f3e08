/*
 * Registers a sensor for an application product. The public Handle wraps the name and number and
 * rejects a duplicate name. It then checks that the application product exists and then that the
 * sensor event exists, stopping at the first failure with one event that describes it. Only after
 * all checks pass does a private Handle build the aggregate, keyed by the product and sensor-event
 * pair, and add it inside a unit of work.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoCadastrarSensorProdutoAplicacao : CommandHandler<CadastrarSensorProdutoAplicacao>
    {
        private readonly RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao;
        private readonly RepositorioProdutoAplicacao repositorioProdutoAplicacao;
        private readonly RepositorioEventoSensor repositorioEventoSensor;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarSensorProdutoAplicacao(
            RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao,
            RepositorioProdutoAplicacao repositorioProdutoAplicacao,
            RepositorioEventoSensor repositorioEventoSensor,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorProdutoAplicacao = repositorioSensorProdutoAplicacao;
            this.repositorioProdutoAplicacao = repositorioProdutoAplicacao;
            this.repositorioEventoSensor = repositorioEventoSensor;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            CadastrarSensorProdutoAplicacao request,
            CancellationToken cancellationToken)
        {
            // Atributos wraps the raw name and number first, so their value-object constructors
            // run before any repository is queried.
            var atributos = new Atributos(request.Nome, request.NumeroSensor);

            // A non-null result from PreValidacao is the duplicate-name event and is returned
            // unchanged.
            var erros = await PreValidacao(atributos, cancellationToken);

            if (erros != null)
                return erros;

            var identidadeProdutoAplicacao = new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao);

            var produtoAplicacaoFoiEncontrado =
                await repositorioProdutoAplicacao.Existe(identidadeProdutoAplicacao, cancellationToken);

            // For example, a request with a taken name and an unknown product yields only
            // NomeSensorProdutoAplicacaoJaExiste, because the name check ran first.
            if (!produtoAplicacaoFoiEncontrado)
                return Resultado.Evento(
                    new ProdutoAplicacaoNaoEncontrado(
                        request.IdentidadeProdutoAplicacao));

            // The sensor-event identity is wrapped and checked only after the product is
            // confirmed. An unknown product is reported even when the sensor event is also
            // missing.
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var eventoSensorFoiEncontrado =
                await repositorioEventoSensor.Existe(identidadeEventoSensor, cancellationToken);

            // The not-found event carries the raw request value, not the wrapped identity.
            if (!eventoSensorFoiEncontrado)
                return Resultado.Evento(
                    new Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosSensor.Eventos.EventoSensorNaoEncontrado(
                        request.IdentidadeEventoSensor));

            // Both existence checks passed, so the composite identity is built from the values
            // already wrapped above.
            var identidade = new IdentidadeSensorProdutoAplicacao(identidadeProdutoAplicacao, identidadeEventoSensor);

            return await Handle(identidade, atributos, cancellationToken);
        }

        /// <summary>
        /// Name uniqueness is checked against the sensor-product repository only. A null result
        /// means the name is free.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado =
                await repositorioSensorProdutoAplicacao.NomeExiste(atributos.Nome, cancellationToken);

            if (nomeFoiEncontrado)
                return Resultado.Evento(
                    new NomeSensorProdutoAplicacaoJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// This overload takes validated values and repeats none of the checks.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(
            IdentidadeSensorProdutoAplicacao identidade,
            Atributos atributos,
            CancellationToken cancellationToken)
        {
            // Builds the aggregate from the composite identity and the wrapped name and number.
            // Nothing is stored until Adicionar runs in the unit of work below.
            var sensorProdutoAplicacao =
                new Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao.SensorProdutoAplicacao(identidade, atributos.Nome, atributos.NumeroSensor);

            // Adicionar gets the unit of work's context, so the write joins the transaction opened
            // by Begin. Commit is called only after it completes, and the using block then
            // disposes the unit of work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();
                await repositorioSensorProdutoAplicacao.Adicionar(sensorProdutoAplicacao, unitOfWork.Context);
                unitOfWork.Commit();
            }

            // The success event reads the product, sensor-event, name and number back from the
            // aggregate rather than from the request.
            return Resultado.Evento(
                new SensorProdutoAplicacaoCadastrado(
                    sensorProdutoAplicacao.Identidade.ProdutoAplicacao.Valor,
                    sensorProdutoAplicacao.Identidade.EventoSensor.Valor,
                    sensorProdutoAplicacao.Nome.Valor,
                    sensorProdutoAplicacao.NumeroSensor.Valor));
        }

        /// <summary>
        /// Holds the wrapped name and number so they are built once and shared by PreValidacao and
        /// the private Handle.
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
