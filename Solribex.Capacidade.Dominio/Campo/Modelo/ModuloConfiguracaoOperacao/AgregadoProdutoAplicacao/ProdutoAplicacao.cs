/*
 * Models a named application product that belongs to one operation configuration. The
 * configuration's identity is read-only after construction, and the class adds no behaviour to its
 * named base.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao
{
    public sealed class ProdutoAplicacao(IdentidadeProdutoAplicacao identidade, IdentidadeConfiguracaoOperacao configuracaoOperacao, NomeEntidade nome)
        : AgregadoNomeado<IdentidadeProdutoAplicacao>(identidade, nome)
    {
        public IdentidadeConfiguracaoOperacao ConfiguracaoOperacao { get; } = configuracaoOperacao;
    }

    public interface RepositorioProdutoAplicacao : RepositorioNomeado<ProdutoAplicacao, IdentidadeProdutoAplicacao>;
}
