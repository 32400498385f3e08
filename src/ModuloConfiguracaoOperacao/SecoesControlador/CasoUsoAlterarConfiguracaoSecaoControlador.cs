/*
 * Changes a controller section's width and X/Y offset. The handler restores the section aggregate
 * by identity and applies both domain changes to it. It saves only when at least one change took
 * effect, using a unit of work that is begun before the save and committed after it. It answers
 * with one of three results: a not-found event, no events, or a single configuration-changed
 * event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Utilities;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesControlador
{
    internal sealed class CasoUsoAlterarConfiguracaoSecaoControlador :
        CommandHandler<AlterarConfiguracaoSecaoControlador>
    {
        private readonly RepositorioSecaoControlador repositorioSecaoControlador;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarConfiguracaoSecaoControlador(
            RepositorioSecaoControlador repositorioSecaoControlador,
            UnitOfWorkFactory unitOfWorkFactory
            )
        {
            this.repositorioSecaoControlador = repositorioSecaoControlador;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            AlterarConfiguracaoSecaoControlador request,
            CancellationToken cancellationToken
            )
        {
            // An unknown identity comes back as null. That case is answered with a not-found event
            // before any unit of work is created.
            var secaoControlador = await repositorioSecaoControlador
                .Restaurar(new IdentidadeSecaoControlador(request.Identidade), cancellationToken)
                .NoSync();

            if (secaoControlador is null)
                return Resultado.Evento(new SecaoControladorNaoEncontrada(request.Identidade));

            var eventos = secaoControlador
                .AlterarLargura(new Metre(request.NovaLargura));
            // Both mutations always run, whatever the first one reports.
            var eventosDeslocamento = secaoControlador.AlterarDeslocamentoSecao(request.NovoDeslocamentoX, request.NovoDeslocamentoY);

            // The save is skipped only when both calls report no change. For example, the same
            // width with a new X offset still reaches the save, and the width call's no-change
            // event does not stop it.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>() && eventosDeslocamento.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin must come before Salvar because the save uses the unit's Context. If Salvar
            // throws, Commit is skipped and the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSecaoControlador.Salvar(secaoControlador, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event carries the raw request values, including the float width. It reads
            // nothing back from the aggregate or from the events the two mutations returned.
            return Resultado.Evento(new ConfiguracaoSecaoControladorAlterada(
                    request.Identidade,
                    request.NovaLargura,
                    request.NovoDeslocamentoX,
                    request.NovoDeslocamentoY
                    ));
        }
    }
}
