/*
 * Result record of ObterSomaReferenciasFrota, holding a single Total integer.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Dados
{
    public sealed record SomaReferenciasFrota(int Total);
}
