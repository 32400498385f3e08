/*
 * Exercises the product commands through banco.Enviar. Category, product type and product form a
 * chain in which a type is registered under a category and a product under a type, and each parent
 * refuses removal while a child exists; a recipe lists products with quantities and likewise
 * blocks removal of the products it holds. The first two tests take records through registration,
 * edits and bottom-up removal, and the last two cover duplicate identities and names and
 * identities that are not registered, with 79999 as the absent one.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Shares the collection's BancoTeste fixture, so identities in the 70xxx range and the names
    /// here must stay unique across tests.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloProdutoTestes(BancoTeste banco)
    {
        [Fact]
        public async Task CategoriaTipoEProdutoSaoCadastradosAlteradosEDescadastrados()
        {
            // The category identity is generated and read back from the event.
            var categoria = Assert.IsType<CategoriaProdutoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarCategoriaProduto("Categoria Um")))).Identidade;
            // The type takes the chosen identity 70001 under that category, and the product below
            // is registered under it.
            Assert.Equal(new TipoProdutoCadastrado(70001, categoria, "Tipo Um"),
                Assert.Single(await banco.Enviar(new CadastrarTipoProdutoComIdentidade(70001, categoria, "Tipo Um"))));
            // The whole product event is kept, so both its generated identity and its stored
            // fields can be used.
            var produto = Assert.IsType<ProdutoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarProduto(70001, "Produto Um", "L"))));
            // Compares type and unit together as a tuple.
            Assert.Equal((70001, "L"), (produto.TipoProduto, produto.Unidade));

            Assert.Equal(new NomeCategoriaProdutoAlterado(categoria, "Categoria Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeCategoriaProduto(categoria, "Categoria Dois"))));
            Assert.Equal(new NomeTipoProdutoAlterado(70001, "Tipo Dois"), Assert.Single(await banco.Enviar(new AlterarNomeTipoProduto(70001, "Tipo Dois"))));
            Assert.Equal(new UnidadeProdutoAlterado(produto.Identidade, "kg"), Assert.Single(await banco.Enviar(new AlterarUnidadeProduto(produto.Identidade, "kg"))));
            // AlterarProduto emits the name event and then the unit event; the unit goes back from
            // kg to L, so both count as changes.
            Assert.Equal([new NomeProdutoAlterado(produto.Identidade, "Produto Dois"), new UnidadeProdutoAlterado(produto.Identidade, "L")],
                await banco.Enviar(new AlterarProduto(produto.Identidade, "Produto Dois", "L")));
            // Identical values yield no events.
            Assert.Empty(await banco.Enviar(new AlterarProduto(produto.Identidade, "Produto Dois", "L")));

            // Removal is refused top-down while children exist: the category holds the type, and
            // the type holds the product; removing bottom-up then succeeds.
            Assert.Equal(new NaoPermitidoDescadastrarCategoriaProdutoComSubordinados(categoria), Assert.Single(await banco.Enviar(new DescadastrarCategoriaProduto(categoria))));
            Assert.Equal(new NaoPermitidoDescadastrarTipoProdutoComSubordinados(70001), Assert.Single(await banco.Enviar(new DescadastrarTipoProduto(70001))));
            Assert.Equal(new ProdutoDescadastrado(produto.Identidade), Assert.Single(await banco.Enviar(new DescadastrarProduto(produto.Identidade))));
            Assert.Equal(new TipoProdutoDescadastrado(70001), Assert.Single(await banco.Enviar(new DescadastrarTipoProduto(70001))));
            Assert.Equal(new CategoriaProdutoDescadastrada(categoria), Assert.Single(await banco.Enviar(new DescadastrarCategoriaProduto(categoria))));
        }

        [Fact]
        public async Task ReceitaECadastradaAlteradaEDescadastrada()
        {
            // -1 as type is accepted, and the product gets the chosen identity 70100.
            Assert.IsType<ProdutoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarProdutoComIdentidade(70100, -1, "Produto da Receita", "L"))));
            // Each item pairs a product reference with a quantity, here product 70100 with 50, and
            // the event lists the items as ItemReceitaReceitaCadastrado.
            var cadastrada = Assert.IsType<ReceitaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarReceita("Receita Um", [new(new(70100), 50)]))));
            Assert.Equal([new ItemReceitaReceitaCadastrado(70100, 50)], cadastrada.ItemsReceita);
            var receita = cadastrada.Identidade;

            Assert.Equal(new NomeReceitaAlterado(receita, "Receita Dois"), Assert.Single(await banco.Enviar(new AlterarNomeReceita(receita, "Receita Dois"))));
            // Changing the items yields one event that carries the whole new list, not one event
            // per item.
            var alterados = Assert.IsType<ItemsReceitaAlterado>(Assert.Single(await banco.Enviar(new AlterarItemsReceita(receita, [new(new(70100), 25)]))));
            Assert.Equal([new ItemReceitaReceitaAlterado(70100, 25)], alterados.NovosItems);
            // An identical list yields no event.
            Assert.Empty(await banco.Enviar(new AlterarItemsReceita(receita, [new(new(70100), 25)])));

            // The recipe still refers to the product, so the product cannot be removed.
            Assert.Equal(new NaoPermitidoDescadastrarProdutoComSubordinados(70100), Assert.Single(await banco.Enviar(new DescadastrarProduto(70100))));
            // null as items is accepted and yields a change event with an empty list.
            Assert.Empty(Assert.IsType<ItemsReceitaAlterado>(Assert.Single(await banco.Enviar(new AlterarItemsReceita(receita, null)))).NovosItems);
            Assert.Equal(new ReceitaDescadastrada(receita), Assert.Single(await banco.Enviar(new DescadastrarReceita(receita))));
            Assert.Equal(new ProdutoDescadastrado(70100), Assert.Single(await banco.Enviar(new DescadastrarProduto(70100))));
        }

        [Fact]
        public async Task CategoriaETipoRecusamIdentidadeENomeQueNaoCabemEOQueNaoExiste()
        {
            Assert.IsType<CategoriaProdutoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarCategoriaProdutoComIdentidade(70200, "Categoria Dez"))));
            Assert.Equal(new IdentidadeCategoriaProdutoJaExiste(70200), Assert.Single(await banco.Enviar(new CadastrarCategoriaProdutoComIdentidade(70200, "Categoria Onze"))));
            Assert.Equal(new NomeCategoriaProdutoJaExiste("Categoria Dez"), Assert.Single(await banco.Enviar(new CadastrarCategoriaProduto("Categoria Dez"))));
            Assert.Equal(new CategoriaProdutoNaoEncontrada(79999), Assert.Single(await banco.Enviar(new AlterarNomeCategoriaProduto(79999, "Categoria Nenhuma"))));
            Assert.Equal(new CategoriaProdutoNaoEncontrada(79999), Assert.Single(await banco.Enviar(new DescadastrarCategoriaProduto(79999))));

            Assert.IsType<TipoProdutoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTipoProdutoComIdentidade(70201, 70200, "Tipo Dez"))));
            Assert.IsType<TipoProdutoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTipoProduto(70200, "Tipo Onze"))));
            // This refusal carries the type identity first and its category second.
            Assert.Equal(new IdentidadeTipoProdutoJaExiste(70201, 70200), Assert.Single(await banco.Enviar(new CadastrarTipoProdutoComIdentidade(70201, 70200, "Tipo Doze"))));
            // Renaming to a name another type already holds is refused with that name.
            Assert.Equal(new NomeTipoProdutoJaExiste("Tipo Onze"), Assert.Single(await banco.Enviar(new AlterarNomeTipoProduto(70201, "Tipo Onze"))));
            Assert.Equal(new TipoProdutoNaoEncontrado(79999), Assert.Single(await banco.Enviar(new AlterarNomeTipoProduto(79999, "Tipo Nenhum"))));
            Assert.Equal(new TipoProdutoNaoEncontrado(79999), Assert.Single(await banco.Enviar(new DescadastrarTipoProduto(79999))));
        }

        [Fact]
        public async Task ProdutoEReceitaRecusamIdentidadeENomeQueNaoCabemEOQueNaoExiste()
        {
            Assert.IsType<ProdutoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarProdutoComIdentidade(70300, -1, "Produto Dez", "L"))));
            Assert.Equal(new IdentidadeProdutoJaExiste(70300), Assert.Single(await banco.Enviar(new CadastrarProdutoComIdentidade(70300, -1, "Produto Onze", "L"))));
            // The name clash is reported even though the unit differs.
            Assert.Equal(new NomeProdutoJaExiste("Produto Dez"), Assert.Single(await banco.Enviar(new CadastrarProduto(-1, "Produto Dez", "kg"))));
            Assert.Equal(new ProdutoNaoEncontrado(79999), Assert.Single(await banco.Enviar(new AlterarNomeProduto(79999, "Produto Nenhum"))));
            // AlterarProduto on an absent product yields ProdutoNaoEncontrado twice, whereas the
            // single-field commands yield it once.
            Assert.Equal([new ProdutoNaoEncontrado(79999), new ProdutoNaoEncontrado(79999)], await banco.Enviar(new AlterarProduto(79999, "Produto Nenhum", "kg")));
            Assert.Equal(new ProdutoNaoEncontrado(79999), Assert.Single(await banco.Enviar(new DescadastrarProduto(79999))));

            // Both null and an empty list are accepted as items on registration.
            Assert.IsType<ReceitaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarReceitaComIdentidade(70301, "Receita Dez", null))));
            Assert.IsType<ReceitaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarReceita("Receita Onze", []))));
            Assert.Equal(new IdentidadeReceitaJaExiste(70301), Assert.Single(await banco.Enviar(new CadastrarReceitaComIdentidade(70301, "Receita Doze", []))));
            Assert.Equal(new NomeReceitaJaExiste("Receita Onze"), Assert.Single(await banco.Enviar(new AlterarNomeReceita(70301, "Receita Onze"))));
            // An empty item list on an absent recipe still reports the recipe as not found.
            Assert.Equal(new ReceitaNaoEncontrada(79999), Assert.Single(await banco.Enviar(new AlterarItemsReceita(79999, []))));
            Assert.Equal(new ReceitaNaoEncontrada(79999), Assert.Single(await banco.Enviar(new DescadastrarReceita(79999))));
        }
    }
}
