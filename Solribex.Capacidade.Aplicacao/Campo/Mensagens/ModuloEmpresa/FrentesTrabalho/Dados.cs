/*
 * Result of the work-front reference-count query, holding only the total.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Dados
{
    public sealed record SomaReferenciasFrenteTrabalho(int Total);
}
