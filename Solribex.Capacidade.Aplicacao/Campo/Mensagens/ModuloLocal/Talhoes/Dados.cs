/*
 * Answer to ObterSomaReferenciasTalhao: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Dados
{
    public sealed record SomaReferenciasTalhao(int Total);
}
