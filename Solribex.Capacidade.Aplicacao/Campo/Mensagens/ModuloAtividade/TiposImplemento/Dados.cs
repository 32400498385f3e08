/*
 * Result record holding the reference total returned by the TipoImplemento query.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Dados
{
    public sealed record SomaReferenciasTipoImplemento(int Total);
}
