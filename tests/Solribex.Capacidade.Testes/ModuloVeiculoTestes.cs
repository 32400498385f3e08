/*
 * Integration tests for fleets, vehicles and devices. Each test sends commands through the
 * BancoTeste fixture's Enviar and asserts on the list of events that comes back. A success returns
 * one or more change events, a refusal returns a single refusal event, and a command that changes
 * nothing returns an empty list. The tests share the fixture's database, so each works with its
 * own identities (7100s, 50000s). They also rely on records that already exist, such as company
 * -1, fleet 1 and the seeded fleet named Tratores. Companies, work fronts and fleets are refused
 * removal while a vehicle or device still points at them.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Testes
{
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloVeiculoTestes(BancoTeste banco)
    {
        [Fact]
        public async Task FrotaECadastradaRenomeadaReassociadaEDescadastrada()
        {
            // No command here creates a vehicle checklist, so checklist 7150 is written straight
            // through its repository. It must exist before a fleet is registered with it or
            // reassociated to it.
            await banco.Servico<RepositorioChecklistVeiculo>().Adicionar(new ChecklistVeiculo(new(7150), new("Checklist Frota")), default(CancellationToken).ToWorkContext());
            // The generated identity is read from the single FrotaCadastrada event. Passing null
            // registers the fleet with no checklist.
            var frota = Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrota("Frota Um", null)))).Identidade;

            // With an explicit identity, the event echoes 7101 and the name but not the checklist
            // 7150 given to the command.
            Assert.Equal(new FrotaCadastrada(7101, "Frota Sete"), Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7101, "Frota Sete", 7150))));
            Assert.Equal(new NomeFrotaAlterado(frota, "Frota Dois"), Assert.Single(await banco.Enviar(new AlterarNomeFrota(frota, "Frota Dois"))));
            // Attaching checklist 7150 to the fleet with the generated identity emits one
            // reassociation event.
            Assert.Equal(new ChecklistVeiculoReassociado(frota, 7150), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(frota, 7150))));
            // Sending the same reassociation again yields an empty list, since the fleet already
            // has checklist 7150.
            Assert.Empty(await banco.Enviar(new ReassociarChecklistVeiculo(frota, 7150)));
            // A null checklist detaches the current one, and the event carries null.
            Assert.Equal(new ChecklistVeiculoReassociado(7101, null), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7101, null))));
            Assert.Equal(new FrotaDescadastrada(frota), Assert.Single(await banco.Enviar(new DescadastrarFrota(frota))));
        }

        [Fact]
        public async Task FrotaRecusaIdentidadeNomeEChecklistQueNaoCabem()
        {
            Assert.IsType<FrotaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7102, "Frota Oito", null))));
            // The second registration with identity 7102 is refused even though its name differs.
            Assert.Equal(new IdentidadeFrotaJaExiste(7102), Assert.Single(await banco.Enviar(new CadastrarFrotaComIdentidade(7102, "Frota Nove", null))));
            // Tratores is one of the fleets seeded at initialization, so renaming 7102 to it is
            // refused by name.
            Assert.Equal(new NomeFrotaJaExiste("Tratores"), Assert.Single(await banco.Enviar(new AlterarNomeFrota(7102, "Tratores"))));
            // Fleet 7102 exists but checklist 7199 does not, so the checklist is the one reported
            // missing.
            Assert.Equal(new ChecklistVeiculoNaoEncontrado(7199), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7102, 7199))));
            // With fleet 7199 absent and a null checklist, the missing fleet is what is reported.
            Assert.Equal(new FrotaNaoEncontrada(7199), Assert.Single(await banco.Enviar(new ReassociarChecklistVeiculo(7199, null))));
            Assert.Equal(new FrotaNaoEncontrada(7199), Assert.Single(await banco.Enviar(new DescadastrarFrota(7199))));
        }

        [Fact]
        public async Task VeiculoECadastradoCompletoAlteradoReassociadoEDescadastrado()
        {
            // Company 50001, work front 50002 and fleet 50003 are set up for later reassociation,
            // and their events are not checked.
            await banco.Enviar(new CadastrarEmpresaComIdentidade(50001, "Empresa do Veículo"));
            await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(50002, "Frente do Veículo", "Permitido", "Permitido"));
            await banco.Enviar(new CadastrarFrotaComIdentidade(50003, "Frota do Veículo", null));
            // The arguments are the name, company -1, fleet 1 and work front 50002. Then come
            // characteristics 120 and 3.5, telemetry 30 and 10, and activity 60, 20 and 2.5.
            // Company -1 and fleet 1 must already exist for this to succeed.
            var eventos = await banco.Enviar(new CadastrarVeiculoCompleto("Veículo Um", -1, 1, 50002, 120, 3.5, 30, 10, 60, 20, 2.5));
            // The first event is the registration, which carries the generated identity.
            var id = Assert.IsType<VeiculoCadastrado>(eventos[0]).Identidade;
            // The sequence is compared in order: registration, work front, characteristics,
            // telemetry behaviour, then activity behaviour.
            Assert.Equal([new VeiculoCadastrado(id, "Veículo Um", -1, 1), new FrenteTrabalhoVeiculoAlterada(id, 50002), new CaracteristicasVeiculoAlterado(id, 120, 3.5),
                new ComportamentoTelemetriaVeiculoAlterado(id, 30, 10), new ComportamentoAtividadeVeiculoAlterado(id, 60, 20, 2.5)], eventos);

            // Each group that differs emits one event with all its new values, even unchanged ones
            // such as the 60 in activity. Here the work-front event, which clears 50002, comes
            // last rather than second as it did at registration.
            Assert.Equal([new NomeVeiculoAlterado(id, "Veículo Dois"), new CaracteristicasVeiculoAlterado(id, null, 4),
                new ComportamentoTelemetriaVeiculoAlterado(id, 15, 5), new ComportamentoAtividadeVeiculoAlterado(id, 60, 30, null), new FrenteTrabalhoVeiculoAlterada(id, null)],
                await banco.Enviar(new AlterarVeiculo(id, "Veículo Dois", null, 4, 15, 5, 60, 30, null, null)));
            // Repeating the identical change yields no events.
            Assert.Empty(await banco.Enviar(new AlterarVeiculo(id, "Veículo Dois", null, 4, 15, 5, 60, 30, null, null)));
            // The work front cleared above is set back to 50002 on its own.
            Assert.Equal(new FrenteTrabalhoVeiculoAlterada(id, 50002), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoVeiculo(id, 50002))));
            // Moves the vehicle from company -1 to 50001.
            Assert.Equal(new EmpresaVeiculoReassociada(id, 50001), Assert.Single(await banco.Enviar(new ReassociarEmpresaVeiculo(id, 50001))));
            // Moves the vehicle from fleet 1 to 50003.
            Assert.Equal(new FrotaVeiculoReassociada(id, 50003), Assert.Single(await banco.Enviar(new ReassociarFrotaVeiculo(id, 50003))));

            // While the vehicle points at company 50001, work front 50002 and fleet 50003, each of
            // these removals is refused.
            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(50001), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(50001))));
            Assert.Equal(new NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados(50002), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(50002))));
            Assert.Equal(new NaoPermitidoDescadastrarFrotaComSubordinados(50003), Assert.Single(await banco.Enviar(new DescadastrarFrota(50003))));
            // Removing the vehicle frees fleet 50003, so its removal then succeeds. The company
            // and work front stay in the database.
            Assert.Equal(new VeiculoDescadastrado(id), Assert.Single(await banco.Enviar(new DescadastrarVeiculo(id))));
            Assert.Equal(new FrotaDescadastrada(50003), Assert.Single(await banco.Enviar(new DescadastrarFrota(50003))));
        }

        [Fact]
        public async Task VeiculoRecusaIdentidadeNomeSuperioresEAusente()
        {
            // Vehicle 50201 is registered with an explicit identity under company -1 and fleet 1.
            Assert.Equal(new VeiculoCadastrado(50201, "Veículo Vinte", -1, 1), Assert.Single(await banco.Enviar(new CadastrarVeiculoComIdentidade(50201, "Veículo Vinte", -1, 1))));
            // The identity clash is reported even though the name differs.
            Assert.Equal(new IdentidadeVeiculoJaExiste(50201), Assert.Single(await banco.Enviar(new CadastrarVeiculoComIdentidade(50201, "Veículo Outro", -1, 1))));
            // Registration with a generated identity is still refused on the duplicate name.
            Assert.Equal(new NomeVeiculoJaExiste("Veículo Vinte"), Assert.Single(await banco.Enviar(new CadastrarVeiculo("Veículo Vinte", -1, 1))));
            Assert.IsType<VeiculoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarVeiculo("Veículo Vinte e Um", -1, 1))));
            // Renaming 50201 to the name just taken by the second vehicle is refused.
            Assert.Equal(new NomeVeiculoJaExiste("Veículo Vinte e Um"), Assert.Single(await banco.Enviar(new AlterarNomeVeiculo(50201, "Veículo Vinte e Um"))));

            // 59999 is never registered as any record. A missing company or fleet is reported both
            // at registration and at reassociation.
            Assert.Equal(new EmpresaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new CadastrarVeiculo("Veículo Órfão", 59999, 1))));
            Assert.Equal(new FrotaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new CadastrarVeiculo("Veículo Órfão", -1, 59999))));
            Assert.Equal(new EmpresaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new ReassociarEmpresaVeiculo(50201, 59999))));
            Assert.Equal(new FrotaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new ReassociarFrotaVeiculo(50201, 59999))));
            // Setting a missing work front on the existing vehicle 50201 names the work front.
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(59999), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoVeiculo(50201, 59999))));

            // Every command aimed at vehicle 59999 reports the vehicle missing. The other
            // arguments are null or existing records such as company -1 and fleet 1, so the
            // vehicle is the only missing record.
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarVeiculo(59999, "Veículo Nenhum", null, null, null, null, null, null, null, null))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarCaracteristicasVeiculo(59999, 1, 1))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarComportamentoTelemetriaVeiculo(59999, 1, 1))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarComportamentoAtividadeVeiculo(59999, 1, 1, 1))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoVeiculo(59999, null))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new ReassociarEmpresaVeiculo(59999, -1))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new ReassociarFrotaVeiculo(59999, 1))));
            Assert.Equal(new VeiculoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new DescadastrarVeiculo(59999))));
        }

        [Fact]
        public async Task DispositivoECadastradoAlteradoReassociadoEDescadastrado()
        {
            await banco.Enviar(new CadastrarEmpresaComIdentidade(50101, "Empresa do Dispositivo"));
            await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(50102, "Frente do Dispositivo", "Permitido", "Permitido"));
            // The device is created under company -1 with no work front, and its generated
            // identity comes from the event.
            var id = Assert.IsType<DispositivoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarDispositivo("Dispositivo Um", -1, null)))).Identidade;
            // Device 50110 is tied to company 50101 and work front 50102 from the start, and the
            // event echoes both.
            Assert.Equal(new DispositivoCadastrado(50110, "Dispositivo Dez", 50101, 50102),
                Assert.Single(await banco.Enviar(new CadastrarDispositivoComIdentidade(50110, "Dispositivo Dez", 50101, 50102))));

            Assert.Equal(new NomeDispositivoAlterado(id, "Dispositivo Dois"), Assert.Single(await banco.Enviar(new AlterarNomeDispositivo(id, "Dispositivo Dois"))));
            // The first device's company moves from -1 to 50101.
            Assert.Equal(new EmpresaDispositivoReassociada(id, 50101), Assert.Single(await banco.Enviar(new ReassociarEmpresaDispositivo(id, 50101))));
            Assert.Equal(new FrenteTrabalhoDispositivoAlterada(id, 50102), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoDispositivo(id, 50102))));
            // Setting the same work front again yields no events.
            Assert.Empty(await banco.Enviar(new AlterarFrenteTrabalhoDispositivo(id, 50102)));
            // The combined change emits one event per changed field, in the order name, company,
            // work front. It returns the first device to company -1 with no work front.
            Assert.Equal([new NomeDispositivoAlterado(id, "Dispositivo Três"), new EmpresaDispositivoReassociada(id, -1), new FrenteTrabalhoDispositivoAlterada(id, null)],
                await banco.Enviar(new AlterarDispositivo(id, "Dispositivo Três", -1, null)));

            // Device 50110 still points at company 50101 and work front 50102, so both removals
            // are refused.
            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(50101), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(50101))));
            Assert.Equal(new NaoPermitidoDescadastrarFrenteTrabalhoComSubordinados(50102), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(50102))));
            // Once 50110 is gone, no device points at work front 50102, because the first device
            // dropped it above. Its removal therefore succeeds.
            Assert.Equal(new DispositivoDescadastrado(50110), Assert.Single(await banco.Enviar(new DescadastrarDispositivo(50110))));
            Assert.Equal(new FrenteTrabalhoDescadastrada(50102), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(50102))));
            Assert.Equal(new DispositivoDescadastrado(id), Assert.Single(await banco.Enviar(new DescadastrarDispositivo(id))));
        }

        [Fact]
        public async Task DispositivoRecusaIdentidadeNomeSuperioresEAusente()
        {
            // Device 50301 belongs to company -1 and has no work front.
            Assert.IsType<DispositivoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarDispositivoComIdentidade(50301, "Dispositivo Trinta", -1, null))));
            Assert.Equal(new IdentidadeDispositivoJaExiste(50301), Assert.Single(await banco.Enviar(new CadastrarDispositivoComIdentidade(50301, "Dispositivo Outro", -1, null))));
            // Registration with a generated identity is refused on the duplicate name.
            Assert.Equal(new NomeDispositivoJaExiste("Dispositivo Trinta"), Assert.Single(await banco.Enviar(new CadastrarDispositivo("Dispositivo Trinta", -1, null))));
            Assert.IsType<DispositivoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarDispositivo("Dispositivo Trinta e Um", -1, null))));
            // Renaming 50301 to the name just taken by the second device is refused.
            Assert.Equal(new NomeDispositivoJaExiste("Dispositivo Trinta e Um"), Assert.Single(await banco.Enviar(new AlterarNomeDispositivo(50301, "Dispositivo Trinta e Um"))));

            // Company 59999 and work front 59999 are never registered, so registration and the
            // later changes report them missing.
            Assert.Equal(new EmpresaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new CadastrarDispositivo("Dispositivo Órfão", 59999, null))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(59999), Assert.Single(await banco.Enviar(new CadastrarDispositivo("Dispositivo Órfão", -1, 59999))));
            Assert.Equal(new EmpresaNaoEncontrada(59999), Assert.Single(await banco.Enviar(new ReassociarEmpresaDispositivo(50301, 59999))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(59999), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoDispositivo(50301, 59999))));

            // Each command on the missing device 59999 reports the device. The other arguments are
            // null or the existing company -1.
            Assert.Equal(new DispositivoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarNomeDispositivo(59999, "Dispositivo Nenhum"))));
            Assert.Equal(new DispositivoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new ReassociarEmpresaDispositivo(59999, -1))));
            Assert.Equal(new DispositivoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new AlterarFrenteTrabalhoDispositivo(59999, null))));
            Assert.Equal(new DispositivoNaoEncontrado(59999), Assert.Single(await banco.Enviar(new DescadastrarDispositivo(59999))));
        }
    }
}
