/*
 * Exercises the checklist commands for implements and vehicles by sending them through the
 * BancoTeste fixture and comparing the events each send returns. Two tests take a checklist and
 * its items through registration, renaming and removal. The other two check the refusal events for
 * repeated identities, repeated names and identities that match nothing. Each test uses its own
 * identity range (40001, 40100, 40200, 40300), with 49999 as an identity no test registers, so
 * records left by one test don't collide with another's. Removal has to go children first, because
 * a checklist that still has items, or a fleet pointing at it, is refused.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// The xUnit collection attribute runs these tests one after another with the other tests of
    /// the same collection, not in parallel, and the fixture arrives through the primary
    /// constructor.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloChecklistTestes(BancoTeste banco)
    {
        /// <summary>
        /// Registers a checklist with a system-assigned identity and two items, one with the
        /// explicit identity 40001 and one without. It then renames both levels and shows that
        /// removing the checklist is refused until both items are gone.
        /// </summary>
        [Fact]
        public async Task ChecklistImplementoEItemSaoCadastradosRenomeadosEDescadastrados()
        {
            // The checklist identity is not chosen here but read from the single
            // ChecklistImplementoCadastrado event, so every later command depends on this event
            // coming back.
            var checklist = Assert.IsType<ChecklistImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarChecklistImplemento("Checklist Implemento Um")))).Identidade;
            Assert.Equal(new ItemChecklistImplementoCadastrado(40001, checklist, "Item Implemento Um"),
                Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplementoComIdentidade(40001, checklist, "Item Implemento Um"))));
            // Without an explicit identity, the item's identity is also taken from its event and
            // reused for its removal at the end.
            var item = Assert.IsType<ItemChecklistImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplemento(checklist, "Item Implemento Dois"))));
            Assert.Equal(checklist, item.ChecklistImplemento);

            Assert.Equal(new NomeChecklistImplementoAlterado(checklist, "Checklist Implemento Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeChecklistImplemento(checklist, "Checklist Implemento Dois"))));
            Assert.Equal(new NomeItemChecklistImplementoAlterado(40001, "Item Implemento Três"),
                Assert.Single(await banco.Enviar(new AlterarNomeItemChecklistImplemento(40001, "Item Implemento Três"))));
            // Renaming item 40001 to the name it already holds returns no events at all, so the
            // test expects an empty result instead of a second
            // NomeItemChecklistImplementoAlterado.
            Assert.Empty(await banco.Enviar(new AlterarNomeItemChecklistImplemento(40001, "Item Implemento Três")));

            // With two items still under it, the checklist cannot be removed: the refusal event
            // carries its identity and the checklist stays, which the last removal below relies
            // on.
            Assert.Equal(new NaoPermitidoDescadastrarChecklistImplementoComSubordinados(checklist),
                Assert.Single(await banco.Enviar(new DescadastrarChecklistImplemento(checklist))));
            Assert.Equal(new ItemChecklistImplementoDescadastrado(40001), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistImplemento(40001))));
            Assert.Equal(new ItemChecklistImplementoDescadastrado(item.Identidade), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistImplemento(item.Identidade))));
            // Only once both items are removed does the same command yield
            // ChecklistImplementoDescadastrado.
            Assert.Equal(new ChecklistImplementoDescadastrado(checklist), Assert.Single(await banco.Enviar(new DescadastrarChecklistImplemento(checklist))));
        }

        /// <summary>
        /// Same flow for vehicle checklists, but the checklist identity is fixed at 40100 and a
        /// fleet is registered against it, which shows that a fleet also blocks the checklist's
        /// removal.
        /// </summary>
        [Fact]
        public async Task ChecklistVeiculoEItemSaoCadastradosRenomeadosEDescadastrados()
        {
            Assert.Equal(new ChecklistVeiculoCadastrado(40100, "Checklist Veículo Um"),
                Assert.Single(await banco.Enviar(new CadastrarChecklistVeiculoComIdentidade(40100, "Checklist Veículo Um"))));
            // An item registered without identity still reports 40100 as its checklist, which the
            // next assertion checks.
            var item = Assert.IsType<ItemChecklistVeiculoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculo(40100, "Item Veículo Um"))));
            Assert.Equal(40100, item.ChecklistVeiculo);
            Assert.Equal(new ItemChecklistVeiculoCadastrado(40101, 40100, "Item Veículo Dois"),
                Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculoComIdentidade(40101, 40100, "Item Veículo Dois"))));
            // The last argument, 40100, ties fleet 40150 to this checklist; only the event type is
            // checked.
            Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(40150, "Frota do Checklist", 40100))));

            Assert.Equal(new NomeChecklistVeiculoAlterado(40100, "Checklist Veículo Dois"),
                Assert.Single(await banco.Enviar(new AlterarNomeChecklistVeiculo(40100, "Checklist Veículo Dois"))));
            // Repeating the rename with the name the checklist now holds yields no event.
            Assert.Empty(await banco.Enviar(new AlterarNomeChecklistVeiculo(40100, "Checklist Veículo Dois")));
            Assert.Equal(new NomeItemChecklistVeiculoAlterado(item.Identidade, "Item Veículo Três"),
                Assert.Single(await banco.Enviar(new AlterarNomeItemChecklistVeiculo(item.Identidade, "Item Veículo Três"))));

            Assert.Equal(new ItemChecklistVeiculoDescadastrado(item.Identidade), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistVeiculo(item.Identidade))));
            Assert.Equal(new ItemChecklistVeiculoDescadastrado(40101), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistVeiculo(40101))));
            // Both items are gone by now, so this refusal comes from fleet 40150 alone; removing
            // the fleet next lets the checklist removal succeed.
            Assert.Equal(new NaoPermitidoDescadastrarChecklistVeiculoComSubordinados(40100), Assert.Single(await banco.Enviar(new DescadastrarChecklistVeiculo(40100))));
            Assert.Equal(new FrotaDescadastrada(40150), Assert.Single(await banco.Enviar(new DescadastrarFrota(40150))));
            Assert.Equal(new ChecklistVeiculoDescadastrado(40100), Assert.Single(await banco.Enviar(new DescadastrarChecklistVeiculo(40100))));
        }

        /// <summary>
        /// Registers checklist 40200 and item 40201 and checks that each conflicting command
        /// returns exactly one refusal event naming the conflicting value. Both records are left in
        /// place when the test ends.
        /// </summary>
        [Fact]
        public async Task ChecklistImplementoEItemRecusamIdentidadeNomeEChecklistQueNaoCabem()
        {
            Assert.IsType<ChecklistImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarChecklistImplementoComIdentidade(40200, "Checklist Implemento Dez"))));
            Assert.Equal(new IdentidadeChecklistImplementoJaExiste(40200),
                Assert.Single(await banco.Enviar(new CadastrarChecklistImplementoComIdentidade(40200, "Checklist Implemento Onze"))));
            Assert.Equal(new NomeChecklistImplementoJaExiste("Checklist Implemento Dez"),
                Assert.Single(await banco.Enviar(new CadastrarChecklistImplemento("Checklist Implemento Dez"))));
            // 49999 is never registered, so both rename and removal of it come back as
            // ChecklistImplementoNaoEncontrado instead of a change.
            Assert.Equal(new ChecklistImplementoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new AlterarNomeChecklistImplemento(49999, "Checklist Nenhum"))));
            Assert.Equal(new ChecklistImplementoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new DescadastrarChecklistImplemento(49999))));

            Assert.IsType<ItemChecklistImplementoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplementoComIdentidade(40201, 40200, "Item Implemento Dez"))));
            Assert.Equal(new IdentidadeItemChecklistImplementoJaExiste(40201),
                Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplementoComIdentidade(40201, 40200, "Item Implemento Onze"))));
            // Without an identity, the clash is on the name: the new item would take the name item
            // 40201 already holds in checklist 40200.
            Assert.Equal(new NomeItemChecklistImplementoJaExiste("Item Implemento Dez"),
                Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplemento(40200, "Item Implemento Dez"))));
            // Adding an item to an absent checklist reports the missing checklist, not the item.
            Assert.Equal(new ChecklistImplementoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new CadastrarItemChecklistImplemento(49999, "Item Órfão"))));
            Assert.Equal(new ItemChecklistImplementoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new AlterarNomeItemChecklistImplemento(49999, "Item Nenhum"))));
            Assert.Equal(new ItemChecklistImplementoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistImplemento(49999))));
        }

        /// <summary>
        /// Same checks for vehicle checklists and their items, plus a rename that is refused
        /// because another item holds the name.
        /// </summary>
        [Fact]
        public async Task ChecklistVeiculoEItemRecusamIdentidadeNomeEChecklistQueNaoCabem()
        {
            Assert.IsType<ChecklistVeiculoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarChecklistVeiculoComIdentidade(40300, "Checklist Veículo Dez"))));
            Assert.Equal(new IdentidadeChecklistVeiculoJaExiste(40300), Assert.Single(await banco.Enviar(new CadastrarChecklistVeiculoComIdentidade(40300, "Checklist Veículo Onze"))));
            Assert.Equal(new NomeChecklistVeiculoJaExiste("Checklist Veículo Dez"), Assert.Single(await banco.Enviar(new CadastrarChecklistVeiculo("Checklist Veículo Dez"))));
            Assert.Equal(new ChecklistVeiculoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new AlterarNomeChecklistVeiculo(49999, "Checklist Nenhum"))));
            Assert.Equal(new ChecklistVeiculoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new DescadastrarChecklistVeiculo(49999))));

            Assert.IsType<ItemChecklistVeiculoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculoComIdentidade(40301, 40300, "Item Veículo Dez"))));
            Assert.Equal(new IdentidadeItemChecklistVeiculoJaExiste(40301),
                Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculoComIdentidade(40301, 40300, "Item Veículo Onze"))));
            // A second item with a system-assigned identity supplies the name the rename below
            // collides with.
            Assert.IsType<ItemChecklistVeiculoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculo(40300, "Item Veículo Doze"))));
            Assert.Equal(new NomeItemChecklistVeiculoJaExiste("Item Veículo Dez"), Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculo(40300, "Item Veículo Dez"))));
            // Renaming item 40301 to the second item's name is refused with an event naming that
            // name.
            Assert.Equal(new NomeItemChecklistVeiculoJaExiste("Item Veículo Doze"), Assert.Single(await banco.Enviar(new AlterarNomeItemChecklistVeiculo(40301, "Item Veículo Doze"))));
            Assert.Equal(new ChecklistVeiculoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new CadastrarItemChecklistVeiculo(49999, "Item Órfão"))));
            Assert.Equal(new ItemChecklistVeiculoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new AlterarNomeItemChecklistVeiculo(49999, "Item Nenhum"))));
            Assert.Equal(new ItemChecklistVeiculoNaoEncontrado(49999), Assert.Single(await banco.Enviar(new DescadastrarItemChecklistVeiculo(49999))));
        }
    }
}
