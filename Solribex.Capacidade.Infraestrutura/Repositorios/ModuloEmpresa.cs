/*
 * Stores companies, work fronts and shifts, each under a single integer identity. Work-front
 * permissions are written as enum member names and parsed back by name. Shift times are written as
 * plain millisecond counts and rebuilt as TimeOfDay values.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Mathematics.Model.Dimensions.Time;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaEmpresa(int Identidade, string Nome);

    internal sealed record LinhaFrenteTrabalho(int Identidade, string Nome, string PermissaoPlanejamento, string PermissaoVisualizacaoPlanejamento);

    /// <summary>A shift; its start and end in milliseconds since midnight.</summary>
    internal sealed record LinhaTurno(int Identidade, string Nome, int Empresa, double Inicio, double Fim);

    internal sealed class RepositorioEmpresaPostgres(BancoDados banco)
        : RepositorioPostgres<Empresa, IdentidadeEmpresa, LinhaEmpresa>(banco, "empresa"), RepositorioEmpresa
    {
        protected override LinhaEmpresa Linha(Empresa empresa) => new(empresa.Identidade.Valor, empresa.Nome.Valor);

        protected override Empresa Agregado(LinhaEmpresa linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioFrenteTrabalhoPostgres(BancoDados banco)
        : RepositorioPostgres<FrenteTrabalho, IdentidadeFrenteTrabalho, LinhaFrenteTrabalho>(banco, "frente_trabalho"), RepositorioFrenteTrabalho
    {
        /// <summary>
        /// ToString writes each permission as its enum member name, so the two text columns hold
        /// names rather than numbers.
        /// </summary>
        protected override LinhaFrenteTrabalho Linha(FrenteTrabalho frente) => new(frente.Identidade.Valor, frente.Nome.Valor,
            frente.PermissaoPlanejamento.ToString(), frente.PermissaoVisualizacaoPlanejamento.ToString());

        /// <summary>
        /// Enum.Parse throws when the stored text matches no member, so renaming an enum member
        /// makes existing rows unreadable. It also accepts a numeric string.
        /// </summary>
        protected override FrenteTrabalho Agregado(LinhaFrenteTrabalho linha) => new(new(linha.Identidade), new(linha.Nome),
            Enum.Parse<PermissaoPlanejamento>(linha.PermissaoPlanejamento), Enum.Parse<PermissaoVisualizacaoPlanejamento>(linha.PermissaoVisualizacaoPlanejamento));
    }

    internal sealed class RepositorioTurnoPostgres(BancoDados banco) : RepositorioPostgres<Turno, IdentidadeTurno, LinhaTurno>(banco, "turno"), RepositorioTurno
    {
        /// <summary>
        /// Each time is written as its total milliseconds, so 06:30 is stored as 23,400,000.
        /// </summary>
        protected override LinhaTurno Linha(Turno turno) => new(turno.Identidade.Valor, turno.Nome.Valor, turno.Empresa.Valor,
            turno.Inicio.TotalMilliseconds.Value, turno.Fim.TotalMilliseconds.Value);

        /// <summary>
        /// Each millisecond count is wrapped in a Millisecond and then in a TimeOfDay, the reverse
        /// of Linha.
        /// </summary>
        protected override Turno Agregado(LinhaTurno linha) => new(new(linha.Identidade), new(linha.Nome), new(linha.Empresa),
            new TimeOfDay(new Millisecond(linha.Inicio)), new TimeOfDay(new Millisecond(linha.Fim)));
    }
}
