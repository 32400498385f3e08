/*
 * Handles the command that opens or closes a mission. It restores the mission by order, operation
 * and plot identity and maps the requested status to the aggregate's Abrir or Fechar call. It
 * saves in a unit of work only when the domain reports a change, then returns the status-changed
 * event. Status values other than the two handled fail with an exception instead of an event.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloMissao.Missoes.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

#endregion

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.Missoes
{
    /// <summary>
    /// Caso de Uso do comando AlterarStatusMissao.
    /// </summary>
    internal sealed class CasoUsoAlterarStatusMissao
        : CommandHandler<AlterarStatusMissao>
    {
        #region Construtores

        public CasoUsoAlterarStatusMissao(RepositorioMissao repositorioMissao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioMissao = repositorioMissao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        #endregion

        #region RepositorioMissao, UnitOfWorkFactory, Handle

        private readonly RepositorioMissao repositorioMissao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarStatusMissao request, CancellationToken cancellationToken)
        {
            var identidadeContratoOperacional = new IdentidadeContratoOperacional(
                new IdentidadeOrdemServico(request.IdentidadeOrdemServico),
                new IdentidadeOperacao(request.IdentidadeOperacao));
            var identidadeTalhao = new IdentidadeTalhao(request.IdentidadeTalhao);

            var missao = await repositorioMissao.Restaurar(new IdentidadeMissao(identidadeContratoOperacional, identidadeTalhao), cancellationToken).NoSync();
            // A null restore result is reported as MissaoNaoEncontrada, before the status is even
            // inspected.
            if (missao == null)
            {
                return Resultado
                    .Evento(new MissaoNaoEncontrada(
                        request.IdentidadeOrdemServico,
                        request.IdentidadeOperacao,
                        request.IdentidadeTalhao));
            }

            DomainEventCollection eventos;
            // Only Fechada and Aberta are handled. Any other StatusMissao value, including an
            // integer cast to the enum that matches neither case, reaches the default branch.
            switch (request.NovoStatus)
            {
                case StatusMissao.Fechada:
                    eventos = missao.Fechar();
                    break;
                case StatusMissao.Aberta:
                    eventos = missao.Abrir();
                    break;

                default:
                    // The exception carries the member name, the raw integer value and the enum
                    // type. It is thrown after the mission is loaded but before any unit of work
                    // is created, so nothing is written.
                    throw new InvalidEnumArgumentException(nameof(request.NovoStatus), (int)request.NovoStatus, typeof(StatusMissao));
            }

            // If the aggregate reports NenhumaAlteracaoFoiRealizada, the handler returns no event
            // and skips the save entirely.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Commit is reached only after Begin and Salvar complete without throwing.
                await unitOfWork.Begin().NoSync();

                await repositorioMissao.Salvar(missao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the requested status rather than reading it back from the
            // aggregate.
            return Resultado.Evento(new StatusMissaoAlterado(
                request.IdentidadeOrdemServico,
                request.IdentidadeOperacao,
                request.IdentidadeTalhao,
                request.NovoStatus));
        }

        #endregion
    }
}
