/*
 * Counts references to product categories, product types, products and receitas. A product is also
 * found inside the JSON items of receitas, so its handler adds a second query: a jsonb containment
 * test matching any receita whose items array holds an object with a Produto key equal to the
 * identity. That handler lists no tables, so its Contar part is "select 0" and only the receita
 * count remains. count(*) counts rows, so a receita that lists the product twice still counts
 * once.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.CategoriasProduto.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Produtos.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.Receitas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloProduto.TiposProduto.Dados;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Infraestrutura.Consultas
{
    internal sealed partial class ObterSomaReferencias :
        QueryHandler<ObterSomaReferenciasCategoriaProduto, SomaReferenciasCategoriaProduto>,
        QueryHandler<ObterSomaReferenciasTipoProduto, SomaReferenciasTipoProduto>,
        QueryHandler<ObterSomaReferenciasProduto, SomaReferenciasProduto>,
        QueryHandler<ObterSomaReferenciasReceita, SomaReferenciasReceita>
    {
        /// <summary>
        /// Counts tipo_produto rows on their categoriaproduto column.
        /// </summary>
        public async Task<SomaReferenciasCategoriaProduto> Handle(ObterSomaReferenciasCategoriaProduto request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "tipo_produto.categoriaproduto").NoSync());

        /// <summary>
        /// Counts only the produto rows that name the type directly; receitas that use those
        /// products are not added.
        /// </summary>
        public async Task<SomaReferenciasTipoProduto> Handle(ObterSomaReferenciasTipoProduto request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "produto.tipoproduto").NoSync());

        /// <summary>The recipes whose items hold the product, with the rows of the other tables.</summary>
        public async Task<SomaReferenciasProduto> Handle(ObterSomaReferenciasProduto request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken).NoSync() + await banco.Consultar<int>(
                "select count(*)::int from receita where items::jsonb @> jsonb_build_array(jsonb_build_object('Produto', @identidade))",
                new { identidade = request.Identidade }, cancellationToken).NoSync());

        /// <summary>
        /// Three link tables on their receita column; the JSON items inside a receita aren't
        /// consulted here.
        /// </summary>
        public async Task<SomaReferenciasReceita> Handle(ObterSomaReferenciasReceita request, CancellationToken cancellationToken) =>
            new(await Contar(request.Identidade, cancellationToken, "receita_operacao.receita", "receita_contrato_operacional.receita",
                "receita_missao.receita").NoSync());
    }
}
