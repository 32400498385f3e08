/*
 * Registers a configuration for an existing operation. The handler first rejects a name already in
 * use, then rejects an operation identity the operation repository does not know, and only then
 * asks for a new identity. A private Handle builds the aggregate, adds it inside a unit of work
 * and returns a registered event with values read from it. Each rejection is a single returned
 * event, and no identity is requested for it.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Solribex.Domain.Model;
using Solribex.Domain.Application;

using Solribex.Dominio.Modelo;
using Solribex.Dominio.Aplicacao;

using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Domain.Application.Messaging;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ConfiguracoesOperacao.Eventos;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.ConfiguracoesOperacao
{
    internal sealed class CasoUsoCadastrarConfiguracaoOperacao : CommandHandler<CadastrarConfiguracaoOperacao>
    {
        private readonly RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao;
        private readonly RepositorioOperacao repositorioOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarConfiguracaoOperacao(RepositorioConfiguracaoOperacao repositorioConfiguracaoOperacao,
                                                    RepositorioOperacao repositorioOperacao,
                                                    UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioConfiguracaoOperacao = repositorioConfiguracaoOperacao;
            this.repositorioOperacao = repositorioOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarConfiguracaoOperacao request, CancellationToken cancellationToken)
        {
            // Only the name goes into Atributos; the operation id is read from the request again
            // wherever it is needed.
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // Null means the name is free; otherwise the duplicate-name event is returned as is.
            if (erros != null) return erros;

            var identidadeOperacao = new IdentidadeOperacao(request.Operacao);

            // The operation check sits outside PreValidacao and runs after it. When the name is
            // taken and the operation is also missing, only the name event is reported.
            var operacaoFoiEncontrada = await repositorioOperacao.Existe(identidadeOperacao, cancellationToken).NoSync();

            if (!operacaoFoiEncontrada)
                return Resultado.Evento(new OperacaoNaoEncontrada(request.Operacao));

            // The identity is requested last, after both checks pass, so failed commands never
            // obtain a new one.
            var identidade = await repositorioConfiguracaoOperacao.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null when the name is free, or a one-event result when the name is already
        /// registered.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioConfiguracaoOperacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeConfiguracaoOperacaoJaExiste(atributos.Nome.Valor));

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeConfiguracaoOperacao identidade, CadastrarConfiguracaoOperacao request, Atributos atributos, CancellationToken cancellationToken)
        {
            // A second IdentidadeOperacao is built from the same request value used for the
            // existence check above.
            var configuracaoOperacao = new ConfiguracaoOperacao(identidade,
                                                                new IdentidadeOperacao(request.Operacao),
                                                                atributos.Nome);

            // Adicionar runs inside the unit of work before Commit. If Begin or Adicionar throws,
            // Commit is skipped and the unit of work is still disposed.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioConfiguracaoOperacao.Adicionar(configuracaoOperacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            return Resultado.Evento(
                new ConfiguracaoOperacaoCadastrada(configuracaoOperacao.Identidade.Valor,
                                                   configuracaoOperacao.Operacao.Valor,
                                                   configuracaoOperacao.Nome.Valor));
        }

        /// <summary>
        /// Wraps the raw name in a NomeEntidade once, so validation and creation use the same value
        /// object.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
