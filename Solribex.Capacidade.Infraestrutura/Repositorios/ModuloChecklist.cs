/*
 * Maps four checklist aggregates to and from flat row records, one RepositorioPostgres subclass
 * per table. Each class gives the base its table name and overrides two conversions: Linha unwraps
 * the aggregate's value objects into the row's plain int and string fields, and Agregado wraps
 * each field back into a value object and calls the aggregate's constructor. Items refer to their
 * parent checklist through a plain integer column. The row records are positional, so each Linha
 * and Agregado pair must keep the fields in the same order.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaChecklistImplemento(int Identidade, string Nome);

    /// <summary>
    /// ChecklistImplemento holds the parent checklist's identity value, so an item row refers to
    /// its checklist by integer.
    /// </summary>
    internal sealed record LinhaItemChecklistImplemento(int Identidade, int ChecklistImplemento, string Nome);

    internal sealed record LinhaChecklistVeiculo(int Identidade, string Nome);

    internal sealed record LinhaItemChecklistVeiculo(int Identidade, int ChecklistVeiculo, string Nome);

    /// <summary>
    /// No key count is passed and Chave is not overridden, unlike the composite-key repositories
    /// further on; the identity here is a single integer.
    /// </summary>
    internal sealed class RepositorioChecklistImplementoPostgres(BancoDados banco)
        : RepositorioPostgres<ChecklistImplemento, IdentidadeChecklistImplemento, LinhaChecklistImplemento>(banco, "checklist_implemento"),
            RepositorioChecklistImplemento
    {
        protected override LinhaChecklistImplemento Linha(ChecklistImplemento checklist) => new(checklist.Identidade.Valor, checklist.Nome.Valor);

        /// <summary>
        /// Target-typed new lets the constructor's parameter types pick the value objects: the
        /// first wraps Identidade, the second Nome.
        /// </summary>
        protected override ChecklistImplemento Agregado(LinhaChecklistImplemento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioItemChecklistImplementoPostgres(BancoDados banco)
        : RepositorioPostgres<ItemChecklistImplemento, IdentidadeItemChecklistImplemento, LinhaItemChecklistImplemento>(banco, "item_checklist_implemento"),
            RepositorioItemChecklistImplemento
    {
        protected override LinhaItemChecklistImplemento Linha(ItemChecklistImplemento item) =>
            new(item.Identidade.Valor, item.IdentidadeChecklistImplemento.Valor, item.Nome.Valor);

        /// <summary>
        /// Arguments keep the row's order: item identity, parent checklist identity, then name.
        /// </summary>
        protected override ItemChecklistImplemento Agregado(LinhaItemChecklistImplemento linha) =>
            new(new(linha.Identidade), new(linha.ChecklistImplemento), new(linha.Nome));
    }

    internal sealed class RepositorioChecklistVeiculoPostgres(BancoDados banco)
        : RepositorioPostgres<ChecklistVeiculo, IdentidadeChecklistVeiculo, LinhaChecklistVeiculo>(banco, "checklist_veiculo"), RepositorioChecklistVeiculo
    {
        protected override LinhaChecklistVeiculo Linha(ChecklistVeiculo checklist) => new(checklist.Identidade.Valor, checklist.Nome.Valor);

        protected override ChecklistVeiculo Agregado(LinhaChecklistVeiculo linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioItemChecklistVeiculoPostgres(BancoDados banco)
        : RepositorioPostgres<ItemChecklistVeiculo, IdentidadeItemChecklistVeiculo, LinhaItemChecklistVeiculo>(banco, "item_checklist_veiculo"),
            RepositorioItemChecklistVeiculo
    {
        protected override LinhaItemChecklistVeiculo Linha(ItemChecklistVeiculo item) =>
            new(item.Identidade.Valor, item.IdentidadeChecklistVeiculo.Valor, item.Nome.Valor);

        protected override ItemChecklistVeiculo Agregado(LinhaItemChecklistVeiculo linha) => new(new(linha.Identidade), new(linha.ChecklistVeiculo), new(linha.Nome));
    }
}
