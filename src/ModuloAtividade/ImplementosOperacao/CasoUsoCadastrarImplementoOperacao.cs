/*
 * Registers how an implement is used in an operation, in response to a CadastrarImplementoOperacao
 * command, with optional rpm and speed ranges for transit and for work plus a recommendation text.
 * The public Handle packs the command into Atributos, converting raw ids into identities and raw
 * speeds into KilometrePerHour values. PreValidacao then confirms that the operation and the
 * implement exist. If either is missing, its not-found event is returned. Otherwise the private
 * Handle builds the ImplementoOperacao aggregate, adds it inside a committed unit of work, and
 * answers with ImplementoOperacaoCadastrado carrying the stored values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoImplementoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.ImplementosOperacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Eventos;
using Solribex.Dominio.Aplicacao;
using Solribex.Domain.Model;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.ImplementosOperacao
{
    internal sealed class CasoUsoCadastrarImplementoOperacao : CommandHandler<CadastrarImplementoOperacao>
    {
        private readonly RepositorioImplementoOperacao repositorioImplementoOperacao;
        private readonly RepositorioOperacao repositorioOperacao;
        private readonly RepositorioImplemento repositorioImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarImplementoOperacao(RepositorioImplementoOperacao repositorioImplementoOperacao, RepositorioOperacao repositorioOperacao, RepositorioImplemento repositorioImplemento, UnitOfWorkFactory unitOfWorkFactory) =>
            (this.repositorioImplementoOperacao, this.repositorioOperacao, this.repositorioImplemento, this.unitOfWorkFactory) = (repositorioImplementoOperacao, repositorioOperacao, repositorioImplemento, unitOfWorkFactory);

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarImplementoOperacao request, CancellationToken cancellationToken)
        {
            // Argument order must match the Atributos constructor exactly: implement before
            // operation, and the four transit values before the four work values. Several
            // neighbouring parameters share the type float?, so a swap would still compile.
            var atributos = new Atributos(request.Implemento, request.Operacao, request.RpmMinimoTranslado, request.RpmMaximoTranslado, request.VelocidadeMinimaTranslado, request.VelocidadeMaximaTranslado, request.RpmMinimoTrabalho, request.RpmMaximoTrabalho, request.VelocidadeMinimaTrabalho, request.VelocidadeMaximaTrabalho, request.RecomendacaoImplemento);

            var erros = await PreValidacao(atributos, cancellationToken);
            // A non-null result means a not-found event was produced, and nothing is written.
            if (erros != null) return erros;

            var identidade = new IdentidadeImplementoOperacao(atributos.Implemento, atributos.Operacao);
            return await Handle(identidade, atributos, cancellationToken);
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            // The operation is checked before the implement, so when both are unknown only
            // OperacaoNaoEncontrada is returned and the implement lookup is skipped.
            var operacaoFoiEncontrada = await repositorioOperacao.Existe(atributos.Operacao, cancellationToken);
            if (!operacaoFoiEncontrada) return Resultado.Evento(new OperacaoNaoEncontrada(atributos.Operacao.Valor));

            var implementoFoiEncontrada = await repositorioImplemento.Existe(atributos.Implemento, cancellationToken);
            if (!implementoFoiEncontrada) return Resultado.Evento(new ImplementoNaoEncontrado(atributos.Implemento.Valor));

            // Null, not an empty sequence, tells the caller that both entities exist.
            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeImplementoOperacao identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            // The aggregate receives the already converted values from Atributos, so speeds reach
            // it as KilometrePerHour? and any value absent from the command stays null.
            var implementoOperacao = new ImplementoOperacao(identidade, atributos.RpmMinimoTranslado, atributos.RpmMaximoTranslado, atributos.VelocidadeMinimaTranslado, atributos.VelocidadeMaximaTranslado, atributos.RpmMinimoTrabalho, atributos.RpmMaximoTrabalho, atributos.VelocidadeMinimaTrabalho, atributos.VelocidadeMaximaTrabalho, atributos.RecomendacaoImplemento);
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin();

                // The insert joins the transaction started by Begin through unitOfWork.Context. An
                // exception here skips Commit and propagates after the using block disposes the
                // unit of work.
                await repositorioImplementoOperacao.Adicionar(implementoOperacao, unitOfWork.Context);

                unitOfWork.Commit();
            }
            // Speeds are read back from the aggregate and unwrapped with ?.Value, so a null speed
            // becomes null in the event and a present one becomes its Value. Rpm values pass
            // through as they are, and the recommendation text is not part of this event.
            return Resultado.Evento(new ImplementoOperacaoCadastrado(implementoOperacao.Identidade.Operacao.Valor, implementoOperacao.Identidade.Implemento.Valor, implementoOperacao.RpmMinimoTranslado, implementoOperacao.RpmMaximoTranslado, implementoOperacao.VelocidadeMinimaTranslado?.Value, implementoOperacao.VelocidadeMaximaTranslado?.Value, implementoOperacao.RpmMinimoTrabalho, implementoOperacao.RpmMaximoTrabalho, implementoOperacao.VelocidadeMinimaTrabalho?.Value, implementoOperacao.VelocidadeMaximaTrabalho?.Value));
        }

        /// <summary>
        /// Immutable bundle of the converted inputs, built once in the public Handle and passed by
        /// value to both PreValidacao and the private Handle.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeOperacao Operacao;
            public readonly IdentidadeImplemento Implemento;
            public readonly float? RpmMinimoTranslado;
            public readonly float? RpmMaximoTranslado;
            public readonly KilometrePerHour? VelocidadeMinimaTranslado;
            public readonly KilometrePerHour? VelocidadeMaximaTranslado;
            public readonly float? RpmMinimoTrabalho;
            public readonly float? RpmMaximoTrabalho;
            public readonly KilometrePerHour? VelocidadeMinimaTrabalho;
            public readonly KilometrePerHour? VelocidadeMaximaTrabalho;
            public readonly string RecomendacaoImplemento;

            public Atributos(int implemento, int operacao, float? rpmMinimoTranslado, float? rpmMaximoTranslado, float? velocidadeMinimoTranslado, float? velocidadeMaximoTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho, float? velocidadeMinimoTrabalho, float? velocidadeMaximoTrabalho, string recomendacaoImplemento)
            {
                Operacao = new IdentidadeOperacao(operacao);
                Implemento = new IdentidadeImplemento(implemento);
                // Rpm values are copied unchanged, with null passing through as null.
                RpmMinimoTranslado = rpmMinimoTranslado;
                RpmMaximoTranslado = rpmMaximoTranslado;
                // Each optional speed is wrapped only when present: 12.5 becomes new
                // KilometrePerHour(12.5), while null stays a null KilometrePerHour? rather than
                // turning into a zero speed. The cast gives both branches of the conditional the
                // same nullable type.
                VelocidadeMinimaTranslado =  (velocidadeMinimoTranslado.HasValue) ? new KilometrePerHour(velocidadeMinimoTranslado.Value) : (KilometrePerHour?)null;
                VelocidadeMaximaTranslado = (velocidadeMaximoTranslado.HasValue) ? new KilometrePerHour(velocidadeMaximoTranslado.Value) : (KilometrePerHour?)null;
                RpmMinimoTrabalho = rpmMinimoTrabalho;
                RpmMaximoTrabalho = rpmMaximoTrabalho;
                VelocidadeMinimaTrabalho = (velocidadeMinimoTrabalho.HasValue) ? new KilometrePerHour(velocidadeMinimoTrabalho.Value) : (KilometrePerHour?)null;
                VelocidadeMaximaTrabalho = (velocidadeMaximoTrabalho.HasValue) ? new KilometrePerHour(velocidadeMaximoTrabalho.Value) : (KilometrePerHour?)null;
                // The recommendation text is stored as given, including null or empty.
                RecomendacaoImplemento = recomendacaoImplemento;
            }
        }
    }
}
