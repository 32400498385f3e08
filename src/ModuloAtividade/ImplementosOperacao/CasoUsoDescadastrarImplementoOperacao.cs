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
            var operacaoImplemento = await repositorioImplementoOperacao.Restaurar(identidade, cancellationToken);
            if (operacaoImplemento == null) return Resultado.Evento(new ImplementoOperacaoNaoEncontrado(request.Implemento, request.Operacao));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();

                await repositorioImplementoOperacao.Remover(operacaoImplemento, unitOfWork.Context);

                unitOfWork.Commit();
            }
            var implemento = request.Implemento;
            var operacao = request.Operacao;
            var rpmMinimoTranslado = operacaoImplemento.RpmMinimoTranslado;
            var rpmMaximoTranslado = operacaoImplemento.RpmMaximoTranslado;
            var velocidadeMinimaTranslado = operacaoImplemento.VelocidadeMinimaTranslado?.Value;
            var velocidadeMaximaTranslado = operacaoImplemento.VelocidadeMaximaTranslado?.Value;
            var rpmMinimoTrabalho = operacaoImplemento.RpmMinimoTrabalho;
            var rpmMaximoTrabalho = operacaoImplemento.RpmMaximoTrabalho;
            var velocidadeMinimaTrabalho = operacaoImplemento.VelocidadeMinimaTrabalho?.Value;
            var velocidadeMaximaTrabalho = operacaoImplemento.VelocidadeMaximaTrabalho?.Value;
            return Resultado.Evento(new ImplementoOperacaoDescadastrado(implemento, operacao,rpmMinimoTranslado,rpmMaximoTranslado,velocidadeMinimaTranslado, velocidadeMaximaTranslado, rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho, operacaoImplemento.RecomendacaoImplemento));
        }
    }
}
