/*
 * Registers a new Missao that links a contrato operacional, identified by ordem de servico and
 * operacao, to a Talhao. Checks run in this order, and the first failure returns its event: name
 * uniqueness when a name is given, then existence of the contrato operacional, then existence of
 * the Talhao. The aggregate then receives the optional name, dates and map and the required
 * status. It is added inside a unit of work, and MissaoCadastrada is built from the aggregate's
 * resulting state. Atributos converts the raw request values into identity objects once, so every
 * step reuses the same ones.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosOperacionais.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoOperacional;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.Missoes
{
    internal sealed class CasoUsoCadastrarMissao : CommandHandler<CadastrarMissao>
    {
        private readonly RepositorioMissao repositorioMissao;
        /// <summary>
        /// This is a read repository, used here only to check that the contrato operacional exists.
        /// </summary>
        private readonly RepositorioLeituraContratoOperacional repositorioContratoOperacional;
        private readonly RepositorioTalhao repositorioTalhao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarMissao(
            RepositorioMissao repositorioMissao,
            RepositorioLeituraContratoOperacional repositorioContratoOperacional,
            RepositorioTalhao repositorioTalhao,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioMissao = repositorioMissao;
            this.repositorioContratoOperacional = repositorioContratoOperacional;
            this.repositorioTalhao = repositorioTalhao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarMissao request, CancellationToken cancellationToken)
        {
            // The raw ints and name are converted before any repository call, so any checks in the
            // identity constructors run first.
            var atributos = new Atributos(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.Nome);

            // A null name skips the uniqueness lookup, and the mission is registered without a
            // name.
            if (atributos.Nome is not null)
            {
                bool nomeFoiEncontrado = await this.repositorioMissao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

                if (nomeFoiEncontrado)
                    return Resultado.Evento(new NomeMissaoJaExiste(atributos.Nome.Valor));
            }

            bool contratoOperacionalEncontrado = await this.repositorioContratoOperacional.Existe
            (
                atributos.ContratoOperacional,
                cancellationToken
            ).NoSync();

            if (!contratoOperacionalEncontrado)
            {
                // The failure event carries the raw int values taken back out of the identity
                // objects.
                return Resultado.Evento(new ContratoOperacionalNaoEncontrado
                (
                    atributos.ContratoOperacional.OrdemServico.Valor,
                    atributos.ContratoOperacional.Operacao.Valor
                ));
            }

            // This check is reached only after the contrato operacional has been found, so a
            // request with both missing reports only the contrato.
            bool talhaoFoiEncontrado = await this.repositorioTalhao.Existe(atributos.Talhao, cancellationToken).NoSync();

            if (!talhaoFoiEncontrado)
                return Resultado.Evento(new TalhaoNaoEncontrado(atributos.Talhao.Valor));

            // The mission's identity is the pair of the contrato operacional and the Talhao whose
            // existence was just confirmed.
            var identidade = new IdentidadeMissao(atributos.ContratoOperacional, atributos.Talhao);
            var missao = new Missao(identidade);

            if (atributos.Nome is not null)
                missao.AlterarNome(atributos.Nome);

            // Each date is applied only when present; an absent date leaves whatever the new
            // aggregate starts with.
            if (request.DataInicio.HasValue)
                missao.AlterarDataInicio(request.DataInicio.Value);

            if (request.DataFim.HasValue)
                missao.AlterarDataFim(request.DataFim.Value);

            // Status must be Aberta or Fechada. Any other value, for example an integer cast
            // outside the enum, throws before anything is saved.
            switch (request.Status)
            {
                case StatusMissao.Aberta:
                    missao.Abrir();
                    break;
                case StatusMissao.Fechada:
                    missao.Fechar();
                    break;
                default:
                    // The exception reports the parameter name, the offending value as an int, and
                    // the enum type.
                    throw new InvalidEnumArgumentException(nameof(request.Status),
                        (int)request.Status, typeof(StatusMissao));
            }

            if (request.MapaAplicacao is not null)
                missao.AlterarMapaAplicacao(request.MapaAplicacao);

            // Adicionar and Commit run in the same unit of work, after all validation and
            // aggregate changes have succeeded.
            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioMissao.Adicionar(missao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event is built from the aggregate after all changes, and the status is derived
            // from EstaAberta, so it reports the values as the aggregate holds them rather than as
            // requested.
            return Resultado.Evento(new MissaoCadastrada
            (
                atributos.ContratoOperacional.OrdemServico.Valor,
                atributos.ContratoOperacional.Operacao.Valor,
                atributos.Talhao.Valor,
                missao.Nome?.Valor,
                missao.DataInicio,
                missao.DataFim,
                missao.EstaAberta ? StatusMissao.Aberta : StatusMissao.Fechada,
                missao.MapaAplicacao
            ));
        }

        /// <summary>
        /// Read-only bundle of the request's identifiers converted to domain identities: the
        /// composite contrato operacional, the Talhao and an optional name.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeContratoOperacional ContratoOperacional;
            public readonly IdentidadeTalhao Talhao;
            public readonly NomeEntidade? Nome;

            public Atributos(int ordemServico, int operacao, int talhao, string? nome)
            {
                this.ContratoOperacional = new
                (
                    new IdentidadeOrdemServico(ordemServico),
                    new IdentidadeOperacao(operacao)
                );
                this.Talhao = new IdentidadeTalhao(talhao);
                // A null request name leaves Nome as default, which is null, and the handler
                // treats that as no name.
                this.Nome = nome is not null ? new NomeEntidade(nome) : default;
            }
        }
    }
}
