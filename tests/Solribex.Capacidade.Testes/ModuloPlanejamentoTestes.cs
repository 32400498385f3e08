/*
 * Exercises the planning commands through banco.Enviar, which returns the result events of each
 * command. Planejamento, MicroPlanejamento and OrdemServico form a chain in which each level is
 * registered under the one above, and a parent refuses removal while a child or a link still
 * refers to it. Motorista joins a person to a vehicle, and a FrenteTrabalho can be linked to each
 * of the three planning levels; both kinds of link block removal of what they point to until the
 * link itself is removed. Each test registers its own records, mostly with explicit identities in
 * the 110xxx range, and uses 119999 as an identity that is never registered.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoOrdemServico.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoPlanejamento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.OrdensServico.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Planejamentos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Shares the collection's BancoTeste fixture with the other module tests, so identities and
    /// names here must not clash with any record another test leaves behind.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloPlanejamentoTestes(BancoTeste banco)
    {
        [Fact]
        public async Task PlanejamentoECadastradoRenomeadoEDescadastrado()
        {
            // CadastrarPlanejamento takes no identity, so the generated one is read back from the
            // event.
            var id = Assert.IsType<PlanejamentoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarPlanejamento("Planejamento Um")))).Identidade;
            // With a chosen identity, the event echoes 110001 unchanged.
            Assert.Equal(new PlanejamentoCadastrado(110001, "Planejamento Onze"), Assert.Single(await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110001, "Planejamento Onze"))));
            Assert.Equal(new NomePlanejamentoAlterado(id, "Planejamento Dois"), Assert.Single(await banco.Enviar(new AlterarNomePlanejamento(id, "Planejamento Dois"))));
            // Renaming to the current name emits nothing.
            Assert.Empty(await banco.Enviar(new AlterarNomePlanejamento(id, "Planejamento Dois")));
            Assert.Equal(new PlanejamentoDescadastrado(id), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(id))));
        }

        [Fact]
        public async Task PlanejamentoRecusaIdentidadeNomeEAusente()
        {
            // The result is not checked, because this record only supplies the identity and name
            // that the refusals below collide with.
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110002, "Planejamento Doze"));
            // A duplicate identity is reported even though the name differs.
            Assert.Equal(new IdentidadePlanejamentoJaExiste(110002), Assert.Single(await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110002, "Planejamento Outro"))));
            Assert.Equal(new NomePlanejamentoJaExiste("Planejamento Doze"), Assert.Single(await banco.Enviar(new CadastrarPlanejamento("Planejamento Doze"))));
            // A second record gives the rename below an existing name to collide with.
            await banco.Enviar(new CadastrarPlanejamento("Planejamento Treze"));
            Assert.Equal(new NomePlanejamentoJaExiste("Planejamento Treze"), Assert.Single(await banco.Enviar(new AlterarNomePlanejamento(110002, "Planejamento Treze"))));
            // Rename and removal both check existence first and report the requested identity.
            Assert.Equal(new PlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new AlterarNomePlanejamento(119999, "Planejamento Nenhum"))));
            Assert.Equal(new PlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(119999))));
        }

        [Fact]
        public async Task MicroPlanejamentoECadastradoAlteradoEDescadastrado()
        {
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110101, "Planejamento do Micro"));
            // The short name may be null on registration.
            var id = Assert.IsType<MicroPlanejamentoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamento(110101, "Micro Um", null)))).Identidade;
            // With an identity, the event carries identity, parent planning, name and short name,
            // in that order.
            Assert.Equal(new MicroPlanejamentoCadastrado(110102, 110101, "Micro Dois", "MP2"),
                Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110102, 110101, "Micro Dois", "MP2"))));

            Assert.Equal(new NomeMicroPlanejamentoAlterado(id, "Micro Três"), Assert.Single(await banco.Enviar(new AlterarNomeMicroPlanejamento(id, "Micro Três"))));
            Assert.Equal(new NomeCurtoMicroPlanejamentoAlterado(id, "MP3"), Assert.Single(await banco.Enviar(new AlterarNomeCurtoMicroPlanejamento(id, "MP3"))));
            // AlterarMicroPlanejamento emits the name event and then the short name event; setting
            // the short name from MP3 to null counts as a change, so both are produced.
            Assert.Equal([new NomeMicroPlanejamentoAlterado(id, "Micro Quatro"), new NomeCurtoMicroPlanejamentoAlterado(id, null)],
                await banco.Enviar(new AlterarMicroPlanejamento(id, "Micro Quatro", null)));
            // Repeating the same values yields no events.
            Assert.Empty(await banco.Enviar(new AlterarMicroPlanejamento(id, "Micro Quatro", null)));

            // The planning still holds a micro-planning, so its removal is refused; the test then
            // removes only the micro-planning and leaves planning 110101 registered.
            Assert.Equal(new NaoPermitidoDescadastrarPlanejamentoComSubordinados(110101), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(110101))));
            Assert.Equal(new MicroPlanejamentoDescadastrado(id), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(id))));
        }

        [Fact]
        public async Task MicroPlanejamentoRecusaIdentidadeNomesPlanejamentoEAusente()
        {
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110111, "Planejamento do Micro Recusado"));
            await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110112, 110111, "Micro Doze", "MP12"));
            // This refusal carries the parent planning first and the micro-planning identity
            // second, the reverse of the command's argument order.
            Assert.Equal(new IdentidadeMicroPlanejamentoJaExiste(110111, 110112),
                Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110112, 110111, "Micro Outro", null))));
            // Under the same planning with a null short name, only the name conflicts.
            Assert.Equal(new NomeMicroPlanejamentoJaExiste("Micro Doze"), Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamento(110111, "Micro Doze", null))));
            // A new name combined with a short name already in use is refused on the short name.
            Assert.Equal(new NomeCurtoMicroPlanejamentoJaExiste("MP12"), Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamento(110111, "Micro Treze", "MP12"))));
            // An absent parent planning is reported as PlanejamentoNaoEncontrado with that
            // identity.
            Assert.Equal(new PlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new CadastrarMicroPlanejamento(119999, "Micro Órfão", null))));
            // Micro Treze was refused above and stored nothing, so it registers here and gives the
            // two changes below an existing name and short name to collide with.
            await banco.Enviar(new CadastrarMicroPlanejamento(110111, "Micro Treze", "MP13"));
            Assert.Equal(new NomeMicroPlanejamentoJaExiste("Micro Treze"), Assert.Single(await banco.Enviar(new AlterarNomeMicroPlanejamento(110112, "Micro Treze"))));
            Assert.Equal(new NomeCurtoMicroPlanejamentoJaExiste("MP13"), Assert.Single(await banco.Enviar(new AlterarNomeCurtoMicroPlanejamento(110112, "MP13"))));

            Assert.Equal(new MicroPlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new AlterarNomeMicroPlanejamento(119999, "Micro Nenhum"))));
            // A null short name still reaches the existence check and reports the absent identity.
            Assert.Equal(new MicroPlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new AlterarNomeCurtoMicroPlanejamento(119999, null))));
            Assert.Equal(new MicroPlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(119999))));
        }

        [Fact]
        public async Task OrdemServicoECadastradaAlteradaEDescadastrada()
        {
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110201, "Planejamento da Ordem"));
            await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110202, 110201, "Micro da Ordem", null));
            var id = Assert.IsType<OrdemServicoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarOrdemServico(110202, "Ordem Um", null)))).Identidade;
            // The creation date is filled in by the handler, not by the command, so the test
            // copies DataCriacao from the event into the expected value and compares the remaining
            // fields.
            var cadastrada = Assert.IsType<OrdemServicoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarOrdemServicoComIdentidade(110203, 110202, "Ordem Dois", "OS2"))));
            Assert.Equal(new OrdemServicoCadastrada(110203, 110202, "Ordem Dois", "OS2", cadastrada.DataCriacao), cadastrada);

            Assert.Equal(new NomeOrdemServicoAlterado(id, "Ordem Três"), Assert.Single(await banco.Enviar(new AlterarNomeOrdemServico(id, "Ordem Três"))));
            Assert.Equal(new NomeCurtoOrdemServicoAlterado(id, "OS3"), Assert.Single(await banco.Enviar(new AlterarNomeCurtoOrdemServico(id, "OS3"))));
            // Same pattern as the micro-planning: name first, then short name, with null counting
            // as a change from OS3.
            Assert.Equal([new NomeOrdemServicoAlterado(id, "Ordem Quatro"), new NomeCurtoOrdemServicoAlterado(id, null)],
                await banco.Enviar(new AlterarOrdemServico(id, "Ordem Quatro", null)));
            Assert.Empty(await banco.Enviar(new AlterarOrdemServico(id, "Ordem Quatro", null)));

            // The micro-planning still holds the order, so its removal is refused; planning 110201
            // and micro-planning 110202 are left registered.
            Assert.Equal(new NaoPermitidoDescadastrarMicroPlanejamentoComSubordinados(110202), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(110202))));
            Assert.Equal(new OrdemServicoDescadastrada(id), Assert.Single(await banco.Enviar(new DescadastrarOrdemServico(id))));
        }

        [Fact]
        public async Task OrdemServicoRecusaIdentidadeNomesMicroPlanejamentoEAusente()
        {
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110211, "Planejamento da Ordem Recusada"));
            await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110212, 110211, "Micro da Ordem Recusada", null));
            await banco.Enviar(new CadastrarOrdemServicoComIdentidade(110213, 110212, "Ordem Doze", "OS12"));
            // Unlike the micro-planning refusal, this one carries only the order's own identity.
            Assert.Equal(new IdentidadeOrdemServicoJaExiste(110213), Assert.Single(await banco.Enviar(new CadastrarOrdemServicoComIdentidade(110213, 110212, "Ordem Outra", null))));
            Assert.Equal(new NomeOrdemServicoJaExiste("Ordem Doze"), Assert.Single(await banco.Enviar(new CadastrarOrdemServico(110212, "Ordem Doze", null))));
            Assert.Equal(new NomeCurtoOrdemServicoJaExiste("OS12"), Assert.Single(await banco.Enviar(new CadastrarOrdemServico(110212, "Ordem Treze", "OS12"))));
            // An absent parent micro-planning is reported with that identity.
            Assert.Equal(new MicroPlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new CadastrarOrdemServico(119999, "Ordem Órfã", null))));
            // Ordem Treze was refused above and stored nothing, so it registers here and gives the
            // changes below existing values to collide with.
            await banco.Enviar(new CadastrarOrdemServico(110212, "Ordem Treze", "OS13"));
            Assert.Equal(new NomeOrdemServicoJaExiste("Ordem Treze"), Assert.Single(await banco.Enviar(new AlterarNomeOrdemServico(110213, "Ordem Treze"))));
            Assert.Equal(new NomeCurtoOrdemServicoJaExiste("OS13"), Assert.Single(await banco.Enviar(new AlterarNomeCurtoOrdemServico(110213, "OS13"))));

            // Rename, short-name change and removal all report the requested absent identity.
            Assert.Equal(new OrdemServicoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new AlterarNomeOrdemServico(119999, "Ordem Nenhuma"))));
            Assert.Equal(new OrdemServicoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new AlterarNomeCurtoOrdemServico(119999, null))));
            Assert.Equal(new OrdemServicoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new DescadastrarOrdemServico(119999))));
        }

        [Fact]
        public async Task MotoristaECadastradoRetemPessoaEVeiculoEEDescadastrado()
        {
            // A fixed UTC timestamp lets the driver events below be compared by value.
            var data = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
            // The person and vehicle are registered with explicit identities, so the driver
            // commands can refer to them directly.
            await banco.Enviar(new CadastrarPessoaComIdentidade(110301, "Pessoa Motorista", -1, 0, "motorista.110301", "s"));
            await banco.Enviar(new CadastrarVeiculoComIdentidade(110302, "Veículo do Motorista", -1, 1));
            // A driver is keyed by the pair of person and vehicle, and the event echoes the date
            // given.
            Assert.Equal(new MotoristaCadastrado(110301, 110302, data), Assert.Single(await banco.Enviar(new CadastrarMotorista(110301, 110302, data))));
            // Registering the same pair again is refused with both identities.
            Assert.Equal(new IdentidadeMotoristaJaExiste(110301, 110302), Assert.Single(await banco.Enviar(new CadastrarMotorista(110301, 110302, data))));
            // Each side of the pair is checked for existence: the person here, the vehicle next.
            Assert.Equal(new PessoaNaoEncontrada(119999), Assert.Single(await banco.Enviar(new CadastrarMotorista(119999, 110302, data))));
            Assert.Equal(new VeiculoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new CadastrarMotorista(110301, 119999, data))));

            // While the driver exists, neither its person nor its vehicle can be removed.
            Assert.Equal(new NaoPermitidoDescadastrarPessoaComSubordinados(110301), Assert.Single(await banco.Enviar(new DescadastrarPessoa(110301))));
            Assert.Equal(new NaoPermitidoDescadastrarVeiculoComSubordinados(110302), Assert.Single(await banco.Enviar(new DescadastrarVeiculo(110302))));
            // Removal reports the date stored at registration, and a second removal finds nothing;
            // person 110301 and vehicle 110302 are left registered.
            Assert.Equal(new MotoristaDescadastrado(110301, 110302, data), Assert.Single(await banco.Enviar(new DescadastrarMotorista(110301, 110302))));
            Assert.Equal(new MotoristaNaoEncontrado(110301, 110302), Assert.Single(await banco.Enviar(new DescadastrarMotorista(110301, 110302))));
        }

        [Fact]
        public async Task FrenteTrabalhoEVinculadaAoPlanejamentoAoMicroPlanejamentoEAOrdemServico()
        {
            // A front with an explicit identity is set up next to a three-level chain, and the
            // front is then linked to every level of it.
            await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(110401, "Frente do Planejamento", "Permitido", "Permitido"));
            await banco.Enviar(new CadastrarPlanejamentoComIdentidade(110402, "Planejamento da Frente"));
            await banco.Enviar(new CadastrarMicroPlanejamentoComIdentidade(110403, 110402, "Micro da Frente", null));
            await banco.Enviar(new CadastrarOrdemServicoComIdentidade(110404, 110403, "Ordem da Frente", null));
            Assert.Equal(new FrenteTrabalhoPlanejamentoCadastrado(110401, 110402), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoPlanejamento(110401, 110402))));
            Assert.Equal(new FrenteTrabalhoMicroPlanejamentoCadastrado(110401, 110403),
                Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoMicroPlanejamento(110401, 110403))));
            Assert.Equal(new FrenteTrabalhoOrdemServicoCadastrado(110401, 110404), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoOrdemServico(110401, 110404))));

            // Teardown must remove each link before its target: the front's order link blocks the
            // order, and once the link is gone the order can be removed.
            Assert.Equal(new NaoPermitidoDescadastrarOrdemServicoComSubordinados(110404), Assert.Single(await banco.Enviar(new DescadastrarOrdemServico(110404))));
            Assert.Equal(new FrenteTrabalhoOrdemServicoDescadastrado(110401, 110404), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoOrdemServico(110401, 110404))));
            Assert.Equal(new OrdemServicoDescadastrada(110404), Assert.Single(await banco.Enviar(new DescadastrarOrdemServico(110404))));
            // The micro-planning's order is already gone, so only its front link blocks it now.
            Assert.Equal(new NaoPermitidoDescadastrarMicroPlanejamentoComSubordinados(110403), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(110403))));
            Assert.Equal(new FrenteTrabalhoMicroPlanejamentoDescadastrado(110401, 110403),
                Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoMicroPlanejamento(110401, 110403))));
            Assert.Equal(new MicroPlanejamentoDescadastrado(110403), Assert.Single(await banco.Enviar(new DescadastrarMicroPlanejamento(110403))));
            // The planning has no micro-planning left, so this refusal comes from the front's
            // planning link, and that same link keeps the front itself from being removed.
            Assert.Equal(new NaoPermitidoDescadastrarPlanejamentoComSubordinados(110402), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(110402))));
            Assert.Equal(new NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados(110401), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(110401))));
            // Removing the last link frees the planning and then the front.
            Assert.Equal(new FrenteTrabalhoPlanejamentoDescadastrado(110401, 110402), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoPlanejamento(110401, 110402))));
            Assert.Equal(new PlanejamentoDescadastrado(110402), Assert.Single(await banco.Enviar(new DescadastrarPlanejamento(110402))));
            Assert.Equal(new FrenteTrabalhoDescadastrada(110401), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(110401))));
        }

        [Fact]
        public async Task VinculoDaFrenteTrabalhoRecusaSuperioresEAusente()
        {
            await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(110411, "Frente Sem Vínculo", "Permitido", "Permitido"));
            // With both identities absent the front is reported, so the front is checked before
            // the target.
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoPlanejamento(119999, 119999))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoMicroPlanejamento(119999, 119999))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoOrdemServico(119999, 119999))));
            // With the front present, each absent target is reported with its own kind of
            // not-found result.
            Assert.Equal(new PlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoPlanejamento(110411, 119999))));
            Assert.Equal(new MicroPlanejamentoNaoEncontrado(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoMicroPlanejamento(110411, 119999))));
            Assert.Equal(new OrdemServicoNaoEncontrada(119999), Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoOrdemServico(110411, 119999))));
            // Removing a link that was never made reports the pair, front first.
            Assert.Equal(new FrenteTrabalhoPlanejamentoNaoEncontrado(110411, 119999), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoPlanejamento(110411, 119999))));
            Assert.Equal(new FrenteTrabalhoMicroPlanejamentoNaoEncontrado(110411, 119999),
                Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoMicroPlanejamento(110411, 119999))));
            Assert.Equal(new FrenteTrabalhoOrdemServicoNaoEncontrado(110411, 119999), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalhoOrdemServico(110411, 119999))));
        }
    }
}
