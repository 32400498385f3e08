using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaFrota(int Identidade, string Nome, int? ChecklistVeiculo);

    internal sealed class RepositorioFrotaPostgres(BancoDados banco) : RepositorioPostgres<Frota, IdentidadeFrota, LinhaFrota>(banco, "frota"), RepositorioFrota
    {
        protected override LinhaFrota Linha(Frota frota) => new(frota.Identidade.Valor, frota.Nome.Valor, frota.ChecklistVeiculo?.Valor);

        protected override Frota Agregado(LinhaFrota linha) =>
            new(new(linha.Identidade), new(linha.Nome), linha.ChecklistVeiculo.HasValue ? new IdentidadeChecklistVeiculo(linha.ChecklistVeiculo.Value) : null);
    }
}
