/*
 * Declares integer identities for implement and vehicle checklists and their items, each with
 * record value equality.
 */
namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist
{
    public sealed record IdentidadeChecklistImplemento(int Valor);

    public sealed record IdentidadeItemChecklistImplemento(int Valor);

    public sealed record IdentidadeChecklistVeiculo(int Valor);

    public sealed record IdentidadeItemChecklistVeiculo(int Valor);
}
