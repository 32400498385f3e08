/*
 * Persists five kinds of event type and five kinds of event, one table each, each with a single
 * integer identity. All event types except the occupation type share the two-column
 * LinhaTipoEvento; the occupation type adds its classification as an integer. All events share
 * LinhaEvento. The static Eventos class builds that row, and on reading it applies the optional
 * default value after construction, since the constructor is called with identity, type, name and
 * unit only. Enums are stored as their integer values and cast back without a range check.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoAlarme;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoGasto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoOcupacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoAlarme;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoGasto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoManutencao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoSensor;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaTipoEvento(int Identidade, string Nome);

    /// <summary>
    /// Classificacao holds the enum's integer value.
    /// </summary>
    internal sealed record LinhaTipoEventoOcupacao(int Identidade, string Nome, int Classificacao);

    /// <summary>The row of every event table: the event type in <c>tipo</c>, the unit as its number.</summary>
    internal sealed record LinhaEvento(int Identidade, int Tipo, string Nome, int UnidadeMedida, double? ValorPadrao);

    internal static class Eventos
    {
        /// <summary>
        /// The as-cast yields null for an event whose type has no default value, and the ?. chain
        /// then stores null; the same null is stored when the event has no default set.
        /// </summary>
        public static LinhaEvento Linha<TIdentidade>(AgregadoEvento<TIdentidade> evento, int identidade, int tipo) =>
            new(identidade, tipo, evento.Nome.Valor, (int)evento.UnidadeMedida, (evento as AgregadoEventoComValorPadrao<TIdentidade>)?.ValorPadrao?.Valor);

        /// <summary>
        /// Applies the stored default and returns the same instance, so a caller can construct,
        /// restore and return in one expression. A null column passes null, and 1.25 becomes
        /// ValorPadrao(1.25f).
        /// </summary>
        public static TEvento Restaurar<TEvento, TIdentidade>(TEvento evento, double? valorPadrao) where TEvento : AgregadoEventoComValorPadrao<TIdentidade>
        {
            evento.AlterarValorPadrao(valorPadrao.HasValue ? new ValorPadrao((float)valorPadrao.Value) : null);
            return evento;
        }
    }

    internal sealed class RepositorioTipoEventoAlarmePostgres(BancoDados banco)
        : RepositorioPostgres<TipoEventoAlarme, IdentidadeTipoEventoAlarme, LinhaTipoEvento>(banco, "tipo_evento_alarme"), RepositorioTipoEventoAlarme
    {
        protected override LinhaTipoEvento Linha(TipoEventoAlarme tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoEventoAlarme Agregado(LinhaTipoEvento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioTipoEventoGastoPostgres(BancoDados banco)
        : RepositorioPostgres<TipoEventoGasto, IdentidadeTipoEventoGasto, LinhaTipoEvento>(banco, "tipo_evento_gasto"), RepositorioTipoEventoGasto
    {
        protected override LinhaTipoEvento Linha(TipoEventoGasto tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoEventoGasto Agregado(LinhaTipoEvento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioTipoEventoManutencaoPostgres(BancoDados banco)
        : RepositorioPostgres<TipoEventoManutencao, IdentidadeTipoEventoManutencao, LinhaTipoEvento>(banco, "tipo_evento_manutencao"), RepositorioTipoEventoManutencao
    {
        protected override LinhaTipoEvento Linha(TipoEventoManutencao tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoEventoManutencao Agregado(LinhaTipoEvento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioTipoEventoOcupacaoPostgres(BancoDados banco)
        : RepositorioPostgres<TipoEventoOcupacao, IdentidadeTipoEventoOcupacao, LinhaTipoEventoOcupacao>(banco, "tipo_evento_ocupacao"), RepositorioTipoEventoOcupacao
    {
        /// <summary>
        /// Agregado casts the integer back, so any stored number becomes a
        /// ClassificacaoTipoEventoOcupacao value, even one that names no member.
        /// </summary>
        protected override LinhaTipoEventoOcupacao Linha(TipoEventoOcupacao tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor, (int)tipo.Classificacao);

        protected override TipoEventoOcupacao Agregado(LinhaTipoEventoOcupacao linha) =>
            new(new(linha.Identidade), new(linha.Nome), (ClassificacaoTipoEventoOcupacao)linha.Classificacao);
    }

    internal sealed class RepositorioTipoEventoSensorPostgres(BancoDados banco)
        : RepositorioPostgres<TipoEventoSensor, IdentidadeTipoEventoSensor, LinhaTipoEvento>(banco, "tipo_evento_sensor"), RepositorioTipoEventoSensor
    {
        protected override LinhaTipoEvento Linha(TipoEventoSensor tipo) => new(tipo.Identidade.Valor, tipo.Nome.Valor);

        protected override TipoEventoSensor Agregado(LinhaTipoEvento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    /// <summary>
    /// Each event repository passes its own identity and its type's integer to Eventos.Linha, which
    /// fills the shared row.
    /// </summary>
    internal sealed class RepositorioEventoAlarmePostgres(BancoDados banco)
        : RepositorioPostgres<EventoAlarme, IdentidadeEventoAlarme, LinhaEvento>(banco, "evento_alarme"), RepositorioEventoAlarme
    {
        protected override LinhaEvento Linha(EventoAlarme evento) => Eventos.Linha(evento, evento.Identidade.Valor, evento.TipoEventoAlarme.Valor);

        /// <summary>
        /// The type arguments are written out because TIdentidade appears only in the constraint
        /// and cannot be inferred from the arguments. The unit cast from int accepts any stored
        /// number.
        /// </summary>
        protected override EventoAlarme Agregado(LinhaEvento linha) => Eventos.Restaurar<EventoAlarme, IdentidadeEventoAlarme>(
            new EventoAlarme(new(linha.Identidade), new(linha.Tipo), new(linha.Nome), (UnidadeMedida)linha.UnidadeMedida), linha.ValorPadrao);
    }

    internal sealed class RepositorioEventoGastoPostgres(BancoDados banco)
        : RepositorioPostgres<EventoGasto, IdentidadeEventoGasto, LinhaEvento>(banco, "evento_gasto"), RepositorioEventoGasto
    {
        protected override LinhaEvento Linha(EventoGasto evento) => Eventos.Linha(evento, evento.Identidade.Valor, evento.TipoEventoGasto.Valor);

        protected override EventoGasto Agregado(LinhaEvento linha) => Eventos.Restaurar<EventoGasto, IdentidadeEventoGasto>(
            new EventoGasto(new(linha.Identidade), new(linha.Tipo), new(linha.Nome), (UnidadeMedida)linha.UnidadeMedida), linha.ValorPadrao);
    }

    internal sealed class RepositorioEventoManutencaoPostgres(BancoDados banco)
        : RepositorioPostgres<EventoManutencao, IdentidadeEventoManutencao, LinhaEvento>(banco, "evento_manutencao"), RepositorioEventoManutencao
    {
        protected override LinhaEvento Linha(EventoManutencao evento) => Eventos.Linha(evento, evento.Identidade.Valor, evento.TipoEventoManutencao.Valor);

        protected override EventoManutencao Agregado(LinhaEvento linha) => Eventos.Restaurar<EventoManutencao, IdentidadeEventoManutencao>(
            new EventoManutencao(new(linha.Identidade), new(linha.Tipo), new(linha.Nome), (UnidadeMedida)linha.UnidadeMedida), linha.ValorPadrao);
    }

    internal sealed class RepositorioEventoOcupacaoPostgres(BancoDados banco)
        : RepositorioPostgres<EventoOcupacao, IdentidadeEventoOcupacao, LinhaEvento>(banco, "evento_ocupacao"), RepositorioEventoOcupacao
    {
        protected override LinhaEvento Linha(EventoOcupacao evento) => Eventos.Linha(evento, evento.Identidade.Valor, evento.TipoEventoOcupacao.Valor);

        /// <summary>
        /// Eventos.Restaurar is not called here, so the row's ValorPadrao takes no part in the
        /// result: the event is built from identity, type, name and unit alone.
        /// </summary>
        protected override EventoOcupacao Agregado(LinhaEvento linha) =>
            new(new(linha.Identidade), new(linha.Tipo), new(linha.Nome), (UnidadeMedida)linha.UnidadeMedida);
    }

    internal sealed class RepositorioEventoSensorPostgres(BancoDados banco)
        : RepositorioPostgres<EventoSensor, IdentidadeEventoSensor, LinhaEvento>(banco, "evento_sensor"), RepositorioEventoSensor
    {
        /// <summary>
        /// Tipo is filled from TipoEventoSensor, so the shared tipo column refers to a different
        /// type table in each event table.
        /// </summary>
        protected override LinhaEvento Linha(EventoSensor evento) => Eventos.Linha(evento, evento.Identidade.Valor, evento.TipoEventoSensor.Valor);

        protected override EventoSensor Agregado(LinhaEvento linha) => Eventos.Restaurar<EventoSensor, IdentidadeEventoSensor>(
            new EventoSensor(new(linha.Identidade), new(linha.Tipo), new(linha.Nome), (UnidadeMedida)linha.UnidadeMedida), linha.ValorPadrao);
    }
}
