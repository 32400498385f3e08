/*
 * Models a fleet as a named aggregate bound to a vehicle checklist; ReassociarChecklist swaps that
 * link through Alteracao.Aplicar and returns the resulting events, and the private setter keeps
 * outside code from assigning it directly.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota
{
    public sealed class Frota(IdentidadeFrota identidade, NomeEntidade nome, IdentidadeChecklistVeiculo checklistVeiculo)
        : AgregadoNomeado<IdentidadeFrota>(identidade, nome)
    {
        public IdentidadeChecklistVeiculo ChecklistVeiculo { get; private set; } = checklistVeiculo;

        public DomainEventCollection ReassociarChecklist(IdentidadeChecklistVeiculo novoChecklist) =>
            Alteracao.Aplicar(ChecklistVeiculo, novoChecklist, valor => ChecklistVeiculo = valor);
    }

    public interface RepositorioFrota : RepositorioNomeado<Frota, IdentidadeFrota>;
}
