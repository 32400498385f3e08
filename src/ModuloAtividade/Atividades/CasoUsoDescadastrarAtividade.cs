/*
 * Removes an atividade only if it exists and nothing refers to it. The reference count comes from
 * a separate query, ObterSomaReferenciasAtividade, sent through the bus. Only when its Total is
 * zero does the handler remove the restored aggregate inside a unit of work. The existence check
 * and the reference query both run before the unit of work is opened, and each rejection returns
 * one event without removing anything.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.Atividades
{
    internal sealed class CasoUsoDescadastrarAtividade
        : CommandHandler<DescadastrarAtividade>
    {
        private readonly Bus bus;
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarAtividade(Bus bus, RepositorioAtividade repositorioAtividade, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioAtividade = repositorioAtividade;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarAtividade request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeAtividade(request.Identidade);

            // The full aggregate is restored, not just checked for existence, because Remover
            // takes the atividade object itself.
            var atividade = await repositorioAtividade.Restaurar(identidade, cancellationToken).NoSync();
            if (atividade == null)
                return Resultado.Evento(
                    new AtividadeNaoEncontrada(request.Identidade));

            // Any positive Total blocks removal. For example, a Total of 3 returns
            // NaoPermitidoDescadastrarAtividadeComSubordinados and leaves the atividade stored; a
            // Total of 0 lets removal proceed.
            var referenciasAtividade = await CalcularReferenciasAtividade(identidade, cancellationToken).NoSync();
            if (referenciasAtividade.Total > 0)
                return Resultado.Evento(
                    new NaoPermitidoDescadastrarAtividadeComSubordinados(identidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // Commit follows Remover. If Remover throws, the using block exits without
                // committing.
                await unitOfWork.Begin().NoSync();
                await repositorioAtividade.Remover(atividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(
                new AtividadeDescadastrada(request.Identidade));
        }

        /// <summary>
        /// The bus task is returned without an await, so the caller's await receives the
        /// SomaReferenciasAtividade result directly. The identity travels as its raw Valor inside
        /// the query message.
        /// </summary>
        private Task<SomaReferenciasAtividade> CalcularReferenciasAtividade(IdentidadeAtividade identidade, CancellationToken cancellationToken)
        {
            return bus.Send(
                new ObterSomaReferenciasAtividade(identidade.Valor),
                cancellationToken);
        }
    }
}
