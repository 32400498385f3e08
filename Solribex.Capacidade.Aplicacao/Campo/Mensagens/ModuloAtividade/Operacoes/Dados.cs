/*
 * Result record holding the reference total returned by the Operacao query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Operacoes.Dados
{
    public sealed record SomaReferenciasOperacao(int Total);
}
