/*
 * Splits a combined mission update into four separate commands (name, dates, status and
 * application map) and sends them over the bus in that order. Whatever events each one returns are
 * collected into a single list. It holds no repository or unit of work of its own, so all loading
 * and saving happens in the handlers that receive these commands.
 */
#region Usings

using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloMissao.Missoes;
using Solribex.Domain.Application.Messaging;
using System.Collections.Generic;

#endregion

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloMissao.Missoes
{
    /// <summary>
    /// Caso de Uso do comando AlterarMissao.
    /// </summary>
    internal sealed class CasoUsoAlterarMissao
        : CommandHandler<AlterarMissao>
    {
        #region Construtores

        public CasoUsoAlterarMissao(Bus bus) => this.bus = bus;

        #endregion

        #region Bus, Handle

        private readonly Bus bus;

        public async Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(AlterarMissao request, CancellationToken cancellationToken)
        {
            // Each Send is awaited before the next starts, so the updates run strictly one after
            // another. If one throws, the events already gathered are not returned, and nothing
            // earlier is undone here. A command that yields no events simply adds nothing to the
            // list.
            var eventos = new List<EventMessage>();

            eventos.AddRange(
                await bus.Send(new AlterarNomeMissao(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoNome)
                , cancellationToken).NoSync());

            eventos.AddRange(
                await bus.Send(new AlterarDatasMissao(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovaDataInicio, request.NovaDataFim)
                , cancellationToken).NoSync());

            eventos.AddRange(
                await bus.Send(new AlterarStatusMissao(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoStatus)
                , cancellationToken).NoSync());

            eventos.AddRange(
                await bus.Send(new AlterarMapaAplicacaoMissao(request.IdentidadeOrdemServico, request.IdentidadeOperacao, request.IdentidadeTalhao, request.NovoMapaAplicacao)
                , cancellationToken).NoSync());

            return eventos;
        }

        #endregion
    }
}
