/*
 * Removes a Missao identified by ordem de servico, operacao and Talhao. It builds the composite
 * identity and restores the aggregate; if none exists it returns MissaoNaoEncontrada with the raw
 * request ids. Otherwise it removes the aggregate inside a begun-and-committed unit of work and
 * returns MissaoDescadastrada, which describes the mission as it was loaded before removal.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.Missoes
{
    internal sealed class CasoUsoDescadastrarMissao : CommandHandler<DescadastrarMissao>
    {
        private readonly RepositorioMissao repositorioMissao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarMissao(RepositorioMissao repositorioMissao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioMissao = repositorioMissao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarMissao request, CancellationToken cancellationToken)
        {
            // The identity has the same shape used at registration: ordem de servico and operacao
            // form the contrato operacional, which is paired with the Talhao.
            var identidadeContratoOperacional = new IdentidadeContratoOperacional
            (
                new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                new IdentidadeOperacao(request.IdentidadeOperacao)
            );

            var identidadeTalhao = new IdentidadeTalhao(request.IdentidadeTalhao);

            Missao? missao = await this.repositorioMissao.Restaurar(new IdentidadeMissao
            (
                identidadeContratoOperacional,
                identidadeTalhao
            ), cancellationToken).NoSync();

            // The not-found event echoes the request's raw ints, because no aggregate exists to
            // read them from.
            if (missao == null)
            {
                return Resultado.Evento(new MissaoNaoEncontrada
                (
                    request.IdentidadeOrdemServico,
                    request.IdentidadeOperacao,
                    request.IdentidadeTalhao
                ));
            }

            // Remover and Commit share one unit of work, so nothing is committed when Remover
            // throws.
            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioMissao.Remover(missao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The restored aggregate is still in memory after removal, so its name, dates, status
            // and map describe the deleted mission; a missing name is reported as null.
            return Resultado.Evento(new MissaoDescadastrada
            (
                request.IdentidadeOrdemServico,
                request.IdentidadeOperacao,
                request.IdentidadeTalhao,
                missao.Nome?.Valor,
                missao.DataInicio,
                missao.DataFim,
                missao.EstaAberta ? StatusMissao.Aberta : StatusMissao.Fechada,
                missao.MapaAplicacao
            ));
        }
    }
}
