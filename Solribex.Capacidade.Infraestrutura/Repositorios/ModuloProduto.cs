/*
 * Maps product categories, product types, products and recipes to rows for the PostgreSQL base
 * repository. The first three are flat, column-for-column copies. A recipe's items have no table
 * of their own; they are kept in one text column as a JSON array of LinhaItemReceita, written by
 * Linha and parsed back by Agregado.
 */
using System.Text.Json;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoCategoriaProduto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoProduto;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoReceita;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloProduto.AgregadoTipoProduto;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloProduto;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaCategoriaProduto(int Identidade, string Nome);

    /// <summary>
    /// A product type row, pointing to its category by identity.
    /// </summary>
    internal sealed record LinhaTipoProduto(int Identidade, int CategoriaProduto, string Nome);

    internal sealed record LinhaProduto(int Identidade, int TipoProduto, string Nome, string Unidade);

    /// <summary>A recipe, its items as the JSON of <see cref="LinhaItemReceita"/>.</summary>
    internal sealed record LinhaReceita(int Identidade, string Nome, string Items);

    /// <summary>
    /// One recipe item: the product's identity and its concentration as a plain number.
    /// </summary>
    internal sealed record LinhaItemReceita(int Produto, double Concentracao);

    internal sealed class RepositorioCategoriaProdutoPostgres(BancoDados banco)
        : RepositorioPostgres<CategoriaProduto, IdentidadeCategoriaProduto, LinhaCategoriaProduto>(banco, "categoria_produto"), RepositorioCategoriaProduto
    {
        protected override LinhaCategoriaProduto Linha(CategoriaProduto categoria) => new(categoria.Identidade.Valor, categoria.Nome.Valor);

        protected override CategoriaProduto Agregado(LinhaCategoriaProduto linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioTipoProdutoPostgres(BancoDados banco)
        : RepositorioPostgres<TipoProduto, IdentidadeTipoProduto, LinhaTipoProduto>(banco, "tipo_produto"), RepositorioTipoProduto
    {
        protected override LinhaTipoProduto Linha(TipoProduto tipo) => new(tipo.Identidade.Valor, tipo.CategoriaProduto.Valor, tipo.Nome.Valor);

        protected override TipoProduto Agregado(LinhaTipoProduto linha) => new(new(linha.Identidade), new(linha.CategoriaProduto), new(linha.Nome));
    }

    internal sealed class RepositorioProdutoPostgres(BancoDados banco)
        : RepositorioPostgres<Produto, IdentidadeProduto, LinhaProduto>(banco, "produto"), RepositorioProduto
    {
        protected override LinhaProduto Linha(Produto produto) =>
            new(produto.Identidade.Valor, produto.TipoProduto.Valor, produto.Nome.Valor, produto.Unidade.Valor);

        protected override Produto Agregado(LinhaProduto linha) => new(new(linha.Identidade), new(linha.TipoProduto), new(linha.Nome), new(linha.Unidade));
    }

    internal sealed class RepositorioReceitaPostgres(BancoDados banco)
        : RepositorioPostgres<Receita, IdentidadeReceita, LinhaReceita>(banco, "receita"), RepositorioReceita
    {
        /// <summary>
        /// Serializes with default options, so property names stay as declared. Two items become
        /// text such as [{"Produto":7,"Concentracao":0.5},{"Produto":9,"Concentracao":1.2}], and a
        /// recipe with no items becomes [].
        /// </summary>
        protected override LinhaReceita Linha(Receita receita) => new(receita.Identidade.Valor, receita.Nome.Valor,
            JsonSerializer.Serialize(receita.Items.Select(item => new LinhaItemReceita(item.Produto.Valor, item.Concentracao.Valor))));

        /// <summary>
        /// Parses the column as an array of LinhaItemReceita and rebuilds each ItemReceita in
        /// stored order. The items are copied into an array before the Receita is built.
        /// </summary>
        protected override Receita Agregado(LinhaReceita linha) => new(new(linha.Identidade), new(linha.Nome),
            JsonSerializer.Deserialize<LinhaItemReceita[]>(linha.Items).Select(item => new ItemReceita(new(item.Produto), new(item.Concentracao))).ToArray());
    }
}
