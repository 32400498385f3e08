/*
 * Maps farms, blocks and plots between their domain aggregates and flat rows for the PostgreSQL
 * base repository, one repository per table. In each repository, Linha flattens an aggregate into
 * a row record and Agregado rebuilds it. The area and contour that all three kinds share pass
 * through Locais in both directions, so a change to how those two values are stored is made in one
 * place.
 */
using System.Text.Json;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoBloco;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Mathematics.Model.Dimensions.Area;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    /// <summary>
    /// Row for a farm. A null Area or Contorno means the farm has none, and it is read back that
    /// way.
    /// </summary>
    internal sealed record LinhaFazenda(int Identidade, string Nome, int Empresa, double? Area, string Contorno);

    internal sealed record LinhaBloco(int Identidade, int Fazenda, string Nome, double? Area, string Contorno);

    internal sealed record LinhaTalhao(int Identidade, int Bloco, string Nome, double? Area, string Contorno);

    /// <summary>A place's area in hectares, and its contour as the JSON of its points.</summary>
    internal static class Locais
    {
        /// <summary>
        /// Gives null when the place has no contour. Otherwise it gives the points serialized as
        /// JSON, which Restaurar reads back as an array of arrays of numbers.
        /// </summary>
        public static string Contorno<TIdentidade>(AgregadoLocal<TIdentidade> local) =>
            local.Contorno == null ? null : JsonSerializer.Serialize(local.Contorno.Valor);

        /// <summary>
        /// Sets area and contour on an aggregate already built from the row's other columns, then
        /// returns the same instance so that Agregado can stay a single expression. Callers name
        /// both type arguments because C# does not infer TIdentidade from the constraint.
        /// </summary>
        public static TLocal Restaurar<TLocal, TIdentidade>(TLocal local, double? area, string contorno) where TLocal : AgregadoLocal<TIdentidade>
        {
            local.AlterarArea(area.HasValue ? new Hectare(area.Value) : null);
            // The stored JSON must parse as an array of arrays of numbers. For example,
            // [[1.5,2],[3,4]] gives two points of two values each.
            local.AlterarContorno(contorno == null ? null : new Geometria(JsonSerializer.Deserialize<double[][]>(contorno)));
            return local;
        }
    }

    internal sealed class RepositorioFazendaPostgres(BancoDados banco)
        : RepositorioPostgres<Fazenda, IdentidadeFazenda, LinhaFazenda>(banco, "fazenda"), RepositorioFazenda
    {
        protected override LinhaFazenda Linha(Fazenda fazenda) =>
            new(fazenda.Identidade.Valor, fazenda.Nome.Valor, fazenda.Empresa.Valor, fazenda.Area?.Value, Locais.Contorno(fazenda));

        protected override Fazenda Agregado(LinhaFazenda linha) => Locais.Restaurar<Fazenda, IdentidadeFazenda>(
            new(new(linha.Identidade), new(linha.Nome), new(linha.Empresa)), linha.Area, linha.Contorno);
    }

    internal sealed class RepositorioBlocoPostgres(BancoDados banco) : RepositorioPostgres<Bloco, IdentidadeBloco, LinhaBloco>(banco, "bloco"), RepositorioBloco
    {
        protected override LinhaBloco Linha(Bloco bloco) =>
            new(bloco.Identidade.Valor, bloco.Fazenda.Valor, bloco.Nome.Valor, bloco.Area?.Value, Locais.Contorno(bloco));

        protected override Bloco Agregado(LinhaBloco linha) => Locais.Restaurar<Bloco, IdentidadeBloco>(
            new(new(linha.Identidade), new(linha.Fazenda), new(linha.Nome)), linha.Area, linha.Contorno);
    }

    internal sealed class RepositorioTalhaoPostgres(BancoDados banco) : RepositorioPostgres<Talhao, IdentidadeTalhao, LinhaTalhao>(banco, "talhao"), RepositorioTalhao
    {
        protected override LinhaTalhao Linha(Talhao talhao) =>
            new(talhao.Identidade.Valor, talhao.Bloco.Valor, talhao.Nome.Valor, talhao.Area?.Value, Locais.Contorno(talhao));

        protected override Talhao Agregado(LinhaTalhao linha) => Locais.Restaurar<Talhao, IdentidadeTalhao>(
            new(new(linha.Identidade), new(linha.Bloco), new(linha.Nome)), linha.Area, linha.Contorno);
    }
}
