/*
 * Result record of ObterVersao: a version string and its UltimaAtualizacao time.
 */
namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Dados
{
    public sealed record Versao(string Valor, DateTime UltimaAtualizacao);
}
