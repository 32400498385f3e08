/*
 * Answer to ObterSomaReferenciasPessoa: a single integer Total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Dados
{
    public sealed record SomaReferenciasPessoa(int Total);
}
