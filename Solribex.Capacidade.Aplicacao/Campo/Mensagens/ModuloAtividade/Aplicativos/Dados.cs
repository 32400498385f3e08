/*
 * Result record holding the reference total returned by the Aplicativo query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Aplicativos.Dados
{
    public sealed record SomaReferenciasAplicativo(int Total);
}
