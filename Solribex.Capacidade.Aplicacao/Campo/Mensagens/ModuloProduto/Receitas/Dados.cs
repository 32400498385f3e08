/*
 * Result record of ObterSomaReferenciasReceita, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Dados
{
    public sealed record SomaReferenciasReceita(int Total);
}
