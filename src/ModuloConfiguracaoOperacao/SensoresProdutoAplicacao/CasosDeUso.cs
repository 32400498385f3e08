/*
 * Two command handlers each change one field of a sensor product application aggregate, found by a
 * composite identity of product application and event sensor. Each handler restores the aggregate
 * and answers a missing one with a not-found event. It then asks the aggregate to apply the change
 * and returns no events when the aggregate's events include NenhumaAlteracaoFoiRealizada. Only the
 * name change also asks the repository whether the new name is already taken. Saving runs inside a
 * unit of work in the order Begin, Salvar with its Context, Commit, and the success event repeats
 * the request values.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao;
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

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SensoresProdutoAplicacao
{
    /// <summary>
    ///  Caso de uso alterar nome sensor produto aplicacao. Classe de modelo de DDD
    /// </summary>
    internal sealed class CasoUsoAlterarNomeSensorProdutoAplicacao : CommandHandler<AlterarNomeSensorProdutoAplicacao>
    {
        /// <summary>
        /// Repositorio sensor produto aplicacao
        /// </summary>
        private readonly RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao;
        /// <summary>
        /// Fabrica Unidade De Trabalho
        /// </summary>
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeSensorProdutoAplicacao(RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorProdutoAplicacao = repositorioSensorProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        ///  Executa asynchronous operation caso uso alterar nome sensor produto aplicacao
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeSensorProdutoAplicacao request, CancellationToken cancellationToken)
        {
            // Both request identifiers are wrapped and then combined into one composite key,
            // because Restaurar looks the aggregate up by the pair rather than by either part
            // alone.
            var identidadeProdutoAplicacao = new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var sensorProdutoAplicacao = await repositorioSensorProdutoAplicacao.Restaurar(new IdentidadeSensorProdutoAplicacao(identidadeProdutoAplicacao, identidadeEventoSensor), cancellationToken).NoSync();
            // A null result means no aggregate exists for this pair, so the handler returns a
            // not-found event built from the raw request values and saves nothing.
            if (sensorProdutoAplicacao == null)
            {
                return Resultado.Evento(new SensorProdutoAplicacaoNaoEncontrado(request.IdentidadeProdutoAplicacao, request.IdentidadeEventoSensor));
            }

            var nomeEntidade = new NomeEntidade(request.NovoNome);
            // AlterarNome changes the restored aggregate in memory, and the handler decides what
            // to do next only from the returned event list.
            var eventos = sensorProdutoAplicacao.AlterarNome(nomeEntidade);

            // If the list holds NenhumaAlteracaoFoiRealizada, the handler returns NenhumEvento,
            // and both the name query and the save are skipped.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // The query runs after the in-memory change and receives only the name, so when it
            // reports true the handler returns the conflict event and the changed aggregate is
            // never saved.
            bool nomeJaExiste = await repositorioSensorProdutoAplicacao.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            if (nomeJaExiste) return Resultado.Evento(new NomeSensorProdutoAplicacaoJaExiste(nomeEntidade.Valor));

            // Begin must run before Salvar, which writes through unitOfWork.Context. If Salvar
            // throws, Commit is never reached, and the using block still disposes the unit of
            // work.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSensorProdutoAplicacao.Salvar(sensorProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event is built from the request fields, not from the saved aggregate.
            return Resultado.Evento(new NomeSensorProdutoAplicacaoAlterado(request.IdentidadeProdutoAplicacao, request.IdentidadeEventoSensor, request.NovoNome));
        }
    }

    /// <summary>
    ///  Caso de uso alterar numero sensor produto aplicacao. Classe de modelo de DDD
    /// </summary>
    internal sealed class CasoUsoAlterarNumeroSensorProdutoAplicacao : CommandHandler<AlterarNumeroSensorProdutoAplicacao>
    {
        /// <summary>
        /// Repositorio sensor produto aplicacao
        /// </summary>
        private readonly RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao;
        /// <summary>
        /// Fabrica Unidade De Trabalho
        /// </summary>
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNumeroSensorProdutoAplicacao(RepositorioSensorProdutoAplicacao repositorioSensorProdutoAplicacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioSensorProdutoAplicacao = repositorioSensorProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        /// <summary>
        ///  Executa asynchronous operation caso uso alterar numero sensor produto aplicacao
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(AlterarNumeroSensorProdutoAplicacao request, CancellationToken cancellationToken)
        {
            var identidadeProdutoAplicacao = new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao);
            var identidadeEventoSensor = new IdentidadeEventoSensor(request.IdentidadeEventoSensor);

            var sensorProdutoAplicacao = await repositorioSensorProdutoAplicacao.Restaurar(new IdentidadeSensorProdutoAplicacao(identidadeProdutoAplicacao, identidadeEventoSensor), cancellationToken).NoSync();
            if (sensorProdutoAplicacao == null)
            {
                return Resultado.Evento(new SensorProdutoAplicacaoNaoEncontrado(request.IdentidadeProdutoAplicacao, request.IdentidadeEventoSensor));
            }

            var numeroSensor = new NumeroSensor(request.NovoNumeroSensor);
            // The number change follows the same flow as the name change, except that it makes no
            // repository query for an existing number before saving.
            var eventos = sensorProdutoAplicacao.AlterarNumeroSensor(numeroSensor);

            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSensorProdutoAplicacao.Salvar(sensorProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // As with the name change, the event echoes the request values.
            return Resultado.Evento(new NumeroSensorProdutoAplicacaoAlterado(request.IdentidadeProdutoAplicacao, request.IdentidadeEventoSensor, request.NovoNumeroSensor));
        }
    }
}
