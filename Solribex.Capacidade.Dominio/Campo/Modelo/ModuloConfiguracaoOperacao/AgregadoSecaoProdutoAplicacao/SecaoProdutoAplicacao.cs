/*
 * Models a section of an application product. Its name, X and Y offsets and width in metres pass
 * straight to AgregadoSecao, which handles their changes. This class adds only the product's
 * identity, read-only after construction.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao
{
    public sealed class SecaoProdutoAplicacao(IdentidadeSecaoProdutoAplicacao identidade, IdentidadeProdutoAplicacao produtoAplicacao, NomeEntidade nome,
        float deslocamentoX, float deslocamentoY, Metre largura)
        : AgregadoSecao<IdentidadeSecaoProdutoAplicacao>(identidade, nome, deslocamentoX, deslocamentoY, largura)
    {
        public IdentidadeProdutoAplicacao ProdutoAplicacao { get; } = produtoAplicacao;
    }

    public interface RepositorioSecaoProdutoAplicacao : RepositorioNomeado<SecaoProdutoAplicacao, IdentidadeSecaoProdutoAplicacao>;
}
