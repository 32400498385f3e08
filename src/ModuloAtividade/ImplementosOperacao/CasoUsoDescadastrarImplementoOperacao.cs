/*
 * Removes an implement–operation link for a DescadastrarImplementoOperacao command. Handle
 * rebuilds the composite identity from the two ids, restores the link, and returns
 * ImplementoOperacaoNaoEncontrado when the repository yields null. Otherwise the link is removed
 * inside a begun and committed unit of work. ImplementoOperacaoDescadastrado is then returned with
 * the command's ids plus the rpm, speed and recommendation values of the removed record.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Application;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ImplementosOperacao
{
    internal sealed class CasoUsoDescadastrarImplementoOperacao : CommandHandler<DescadastrarImplementoOperacao>
    {
        private readonly Bus bus;
        private readonly RepositorioImplementoOperacao repositorioImplementoOperacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarImplementoOperacao(Bus bus, RepositorioImplementoOperacao repositorioImplementoOperacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioImplementoOperacao = repositorioImplementoOperacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarImplementoOperacao request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeImplementoOperacao(new IdentidadeImplemento(request.Implemento), new IdentidadeOperacao(request.Operacao));
            // Restoring happens outside the unit of work. The loaded object is kept after removal
            // because the event below reads its settings.
            var implementoOperacao = await repositorioImplementoOperacao.Restaurar(identidade, cancellationToken);
            if (implementoOperacao == null) return Resultado.Evento(new ImplementoOperacaoNaoEncontrado(request.Implemento, request.Operacao));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();

                // Removal goes through the unit of work's context, so it is part of the
                // transaction committed on the next line.
                await repositorioImplementoOperacao.Remover(implementoOperacao, unitOfWork.Context);

                unitOfWork.Commit();
            }
            // Ids come from the command and the remaining fields from the restored aggregate.
            // Speeds are unwrapped with ?.Value, so absent ones are null. Unlike the registration
            // event, this one includes the recommendation text.
            return Resultado.Evento(new ImplementoOperacaoDescadastrado(request.Implemento, request.Operacao,implementoOperacao.RpmMinimoTranslado,implementoOperacao.RpmMaximoTranslado,implementoOperacao.VelocidadeMinimaTranslado?.Value, implementoOperacao.VelocidadeMaximaTranslado?.Value, implementoOperacao.RpmMinimoTrabalho, implementoOperacao.RpmMaximoTrabalho, implementoOperacao.VelocidadeMinimaTrabalho?.Value, implementoOperacao.VelocidadeMaximaTrabalho?.Value, implementoOperacao.RecomendacaoImplemento));
        }
    }
}
