/*
 * Result record holding the reference total returned by the Atividade query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Dados
{
    public sealed record SomaReferenciasAtividade(int Total);
}
