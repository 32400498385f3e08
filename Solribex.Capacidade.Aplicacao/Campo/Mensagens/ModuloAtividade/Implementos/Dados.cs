/*
 * Result record holding the reference total returned by the Implemento query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Implementos.Dados
{
    public sealed record SomaReferenciasImplemento(int Total);
}
