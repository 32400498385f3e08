/*
 * Keeps eight nullable values on an aggregate. Anyone can read them, but after construction they
 * can be written only through DefinirCaracteristicas, which replaces them as one group.
 */
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Speed;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade
{
    /// <summary>How an implement, or a type of implement, works: its engine speeds (rpm) and ground speeds, in transit and at work.</summary>
    public abstract class AgregadoCaracteristicasImplemento<TIdentidade>(TIdentidade identidade, float? rpmMinimoTranslado, float? rpmMaximoTranslado,
        KilometrePerHour? velocidadeMinimaTranslado, KilometrePerHour? velocidadeMaximaTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho,
        KilometrePerHour? velocidadeMinimaTrabalho, KilometrePerHour? velocidadeMaximaTrabalho)
        : Agregado<TIdentidade>(identidade)
    {
        /// <summary>
        /// The setters are private to this base class, so derived aggregates cannot assign these
        /// properties directly either.
        /// </summary>
        public float? RpmMinimoTranslado { get; private set; } = rpmMinimoTranslado;

        public float? RpmMaximoTranslado { get; private set; } = rpmMaximoTranslado;

        public KilometrePerHour? VelocidadeMinimaTranslado { get; private set; } = velocidadeMinimaTranslado;

        public KilometrePerHour? VelocidadeMaximaTranslado { get; private set; } = velocidadeMaximaTranslado;

        public float? RpmMinimoTrabalho { get; private set; } = rpmMinimoTrabalho;

        public float? RpmMaximoTrabalho { get; private set; } = rpmMaximoTrabalho;

        public KilometrePerHour? VelocidadeMinimaTrabalho { get; private set; } = velocidadeMinimaTrabalho;

        public KilometrePerHour? VelocidadeMaximaTrabalho { get; private set; } = velocidadeMaximaTrabalho;

        /// <summary>
        /// All eight values are packed into one tuple and compared by Alteracao.Aplicar, element by
        /// element, using each type's default equality. If none differs, the result is
        /// NenhumaAlteracaoFoiRealizada and nothing is written; otherwise the deconstruction writes
        /// all eight together. Example: changing only RpmMaximoTrabalho from 2000 to 2200 makes the
        /// tuples unequal, so all eight are assigned, seven of them their existing values, and an
        /// empty collection returns. A null and a zero count as different.
        /// </summary>
        public DomainEventCollection DefinirCaracteristicas(float? rpmMinimoTranslado, float? rpmMaximoTranslado, KilometrePerHour? velocidadeMinimaTranslado,
            KilometrePerHour? velocidadeMaximaTranslado, float? rpmMinimoTrabalho, float? rpmMaximoTrabalho, KilometrePerHour? velocidadeMinimaTrabalho,
            KilometrePerHour? velocidadeMaximaTrabalho) =>
            Alteracao.Aplicar(
                (RpmMinimoTranslado, RpmMaximoTranslado, VelocidadeMinimaTranslado, VelocidadeMaximaTranslado,
                    RpmMinimoTrabalho, RpmMaximoTrabalho, VelocidadeMinimaTrabalho, VelocidadeMaximaTrabalho),
                (rpmMinimoTranslado, rpmMaximoTranslado, velocidadeMinimaTranslado, velocidadeMaximaTranslado,
                    rpmMinimoTrabalho, rpmMaximoTrabalho, velocidadeMinimaTrabalho, velocidadeMaximaTrabalho),
                valor => (RpmMinimoTranslado, RpmMaximoTranslado, VelocidadeMinimaTranslado, VelocidadeMaximaTranslado,
                    RpmMinimoTrabalho, RpmMaximoTrabalho, VelocidadeMinimaTrabalho, VelocidadeMaximaTrabalho) = valor);
    }
}
