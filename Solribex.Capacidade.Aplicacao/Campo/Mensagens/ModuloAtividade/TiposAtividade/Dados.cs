/*
 * Result record holding the reference total returned by the TipoAtividade query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Dados
{
    public sealed record SomaReferenciasTipoAtividade(int Total);
}
