using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaChecklistVeiculo(int Identidade, string Nome);

    internal sealed class RepositorioChecklistVeiculoPostgres(BancoDados banco)
        : RepositorioPostgres<ChecklistVeiculo, IdentidadeChecklistVeiculo, LinhaChecklistVeiculo>(banco, "checklist_veiculo"), RepositorioChecklistVeiculo
    {
        protected override LinhaChecklistVeiculo Linha(ChecklistVeiculo checklist) => new(checklist.Identidade.Valor, checklist.Nome.Valor);

        protected override ChecklistVeiculo Agregado(LinhaChecklistVeiculo linha) => new(new(linha.Identidade), new(linha.Nome));
    }
}
