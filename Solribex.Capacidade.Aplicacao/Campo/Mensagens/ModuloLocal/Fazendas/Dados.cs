/*
 * Answer to ObterSomaReferenciasFazenda: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Dados
{
    public sealed record SomaReferenciasFazenda(int Total);
}
