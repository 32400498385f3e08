/*
 * Registers a new pairing of an implement type with an activity, holding its rpm and speed limits
 * for transit and work plus a recommendation text. The public Handle packs the request into an
 * Atributos value and runs PreValidacao against the activity and implement-type repositories. Only
 * if both exist does it build the composite identity and hand off to the private Handle overload.
 * That overload constructs the aggregate, adds it inside a unit of work that is begun and then
 * committed, and returns a registered event built from the aggregate's own properties. Validation
 * failures short-circuit with a single not-found event.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Extensions;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplementoAtividade
{
    internal sealed class CasoUsoCadastrarTipoImplementoAtividade : CommandHandler<Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.CadastrarTipoImplementoAtividade>
    {
        private readonly RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade;
        private readonly RepositorioAtividade repositorioAtividade;
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoImplementoAtividade(RepositorioTipoImplementoAtividade repositorioTipoImplementoAtividade, RepositorioAtividade repositorioAtividade, RepositorioTipoImplemento repositorioTipoImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplementoAtividade = repositorioTipoImplementoAtividade;
            this.repositorioAtividade = repositorioAtividade;
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplementoAtividade.CadastrarTipoImplementoAtividade request, CancellationToken cancellationToken)
        {
            // Building Atributos first converts the raw ids into identity objects and the optional
            // speeds into km/h values once. Validation, identity building and aggregate
            // construction then all share the same converted data.
            var atributos = new Atributos(request.TipoImplemento, request.Atividade, request.RpmMinimoTranslado, request.RpmMaximoTranslado, request.VelocidadeMinimaTranslado, request.VelocidadeMaximaTranslado, request.RpmMinimoTrabalho, request.RpmMaximoTrabalho, request.VelocidadeMinimaTrabalho, request.VelocidadeMaximaTrabalho, request.RecomendacaoTipoImplemento);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // PreValidacao signals success with null, so any non-null sequence is a failure result
            // and is returned as is.
            if (erros != null) return erros;

            var identidade = new IdentidadeTipoImplementoAtividade(atributos.TipoImplemento, atributos.Atividade);

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            // The activity is checked before the implement type. When both are missing, only the
            // activity-not-found event is returned, and the implement-type repository is never
            // queried.
            var atividadeFoiEncontrada = await repositorioAtividade.Existe(atributos.Atividade, cancellationToken).NoSync();
            if (!atividadeFoiEncontrada) return Resultado.Evento(new AtividadeNaoEncontrada(atributos.Atividade.Valor));

            var tipoImplementoFoiEncontrado = await repositorioTipoImplemento.Existe(atributos.TipoImplemento, cancellationToken).NoSync();
            if (!tipoImplementoFoiEncontrado) return Resultado.Evento(new TipoImplementoNaoEncontrado(atributos.TipoImplemento.Valor));

            return null;//Sucesso
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoImplementoAtividade identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            // The aggregate receives every converted attribute, including the recommendation text,
            // under the identity built by the caller.
            var tipoImplementoAtividade = new Modelo.ModuloAtividade.AgregadoTipoImplementoAtividade.TipoImplementoAtividade(identidade, atributos.RpmMinimoTranslado,
                                                                                atributos.RpmMaximoTranslado,
                                                                                atributos.VelocidadeMinimaTranslado,
                                                                                atributos.VelocidadeMaximaTranslado,
                                                                                atributos.RpmMinimoTrabalho,
                                                                                atributos.RpmMaximoTrabalho,
                                                                                atributos.VelocidadeMinimaTrabalho,
                                                                                atributos.VelocidadeMaximaTrabalho,
                                                                                atributos.RecomendacaoTipoImplemento);

            // Adicionar runs only after Begin completes, because it writes through the unit of
            // work's context. If it throws, Commit is not reached and the exception leaves the
            // using block.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTipoImplementoAtividade.Adicionar(tipoImplementoAtividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event reads its values back from the aggregate, and it lists the activity id
            // before the implement-type id, the reverse of the identity's constructor order.
            // Speeds are unwrapped with ?.Value, so an unset speed is reported as null rather than
            // zero.
            return Resultado.Evento(new TipoImplementoAtividadeCadastrado(tipoImplementoAtividade.Identidade.Atividade.Valor, tipoImplementoAtividade.Identidade.TipoImplemento.Valor, tipoImplementoAtividade.RpmMinimoTranslado, tipoImplementoAtividade.RpmMaximoTranslado, tipoImplementoAtividade.VelocidadeMinimaTranslado?.Value, tipoImplementoAtividade.VelocidadeMaximaTranslado?.Value, tipoImplementoAtividade.RpmMinimoTrabalho, tipoImplementoAtividade.RpmMaximoTrabalho, tipoImplementoAtividade.VelocidadeMinimaTrabalho?.Value, tipoImplementoAtividade.VelocidadeMaximaTrabalho?.Value));
        }

        /// <summary>
        /// Immutable bundle of the request data converted to domain types, private to this handler.
        /// Rpm values stay nullable floats, while speeds become nullable KilometrePerHour values.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeAtividade Atividade;
            public readonly IdentidadeTipoImplemento TipoImplemento;
            public readonly float? RpmMinimoTranslado;
            public readonly float? RpmMaximoTranslado;
            public readonly KilometrePerHour? VelocidadeMinimaTranslado;
            public readonly KilometrePerHour? VelocidadeMaximaTranslado;
            public readonly float? RpmMinimoTrabalho;
            public readonly float? RpmMaximoTrabalho;
            public readonly KilometrePerHour? VelocidadeMinimaTrabalho;
            public readonly KilometrePerHour? VelocidadeMaximaTrabalho;
            public readonly string RecomendacaoTipoImplemento;

            /// <summary>
            /// The constructor takes the implement-type id before the activity id, so callers must
            /// keep that order. Each speed is wrapped only when present: a velocidadeMinimoTrabalho
            /// of 6 becomes KilometrePerHour(6), while null stays null instead of becoming zero.
            /// Because this is a struct constructor, it must assign every field, so any new field
            /// needs a matching assignment here.
            /// </summary>
            public Atributos(int tipoImplemento, int atividade, float? rpmMinimoTranslado, float? rpmMaximoTranslado, float? velocidadeMinimoTranslado, float? velocidadeMaximoTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho, float? velocidadeMinimoTrabalho, float? velocidadeMaximoTrabalho, string recomendacaoTipoImplemento)
            {
                Atividade = new IdentidadeAtividade(atividade);
                TipoImplemento = new IdentidadeTipoImplemento(tipoImplemento);
                RpmMinimoTranslado = rpmMinimoTranslado;
                RpmMaximoTranslado = rpmMaximoTranslado;
                VelocidadeMinimaTranslado = velocidadeMinimoTranslado != null ? new KilometrePerHour(velocidadeMinimoTranslado.Value) : default(KilometrePerHour?);
                VelocidadeMaximaTranslado = velocidadeMaximoTranslado != null ? new KilometrePerHour(velocidadeMaximoTranslado.Value) : default(KilometrePerHour?);
                RpmMinimoTrabalho = rpmMinimoTrabalho;
                RpmMaximoTrabalho = rpmMaximoTrabalho;
                RecomendacaoTipoImplemento = recomendacaoTipoImplemento;
                VelocidadeMinimaTrabalho = velocidadeMinimoTrabalho != null ? new KilometrePerHour(velocidadeMinimoTrabalho.Value) : default(KilometrePerHour?);
                VelocidadeMaximaTrabalho = velocidadeMaximoTrabalho != null ? new KilometrePerHour(velocidadeMaximoTrabalho.Value) : default(KilometrePerHour?);
            }
        }
    }
}
