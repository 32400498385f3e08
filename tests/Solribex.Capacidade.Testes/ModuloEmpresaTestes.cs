/*
 * Exercises the company module through the shared test database by registering, renaming, changing
 * and removing companies, work fronts and shifts, comparing each step's returned events with
 * expected ones. Records made without an explicit identity are read back from their creation
 * event. Records with an explicit identity use fixed numbers (7001, 30001, 30101), and 7999 or
 * 39999 stand for identities no test here creates. The shift tests also tie a shift to a company,
 * which blocks the company's removal until the shift is moved away and removed.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;

namespace Solribex.Capacidade.Testes
{
    /// <summary>
    /// Shares the BancoTeste fixture with the other classes in its collection, so names and fixed
    /// identities here must differ from those used elsewhere.
    /// </summary>
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloEmpresaTestes(BancoTeste banco)
    {
        [Fact]
        public async Task EmpresaECadastradaRenomeadaAlteradaEDescadastrada()
        {
            // The identity is assigned by the application, so it is read from the creation event
            // and used for every later command.
            var empresa = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Um")))).Identidade;

            Assert.Equal(new NomeEmpresaAlterado(empresa, "Empresa Dois"), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(empresa, "Empresa Dois"))));
            // AlterarEmpresa with a new name yields the same name-change event as
            // AlterarNomeEmpresa.
            Assert.Equal(new NomeEmpresaAlterado(empresa, "Empresa Três"), Assert.Single(await banco.Enviar(new AlterarEmpresa(empresa, "Empresa Três"))));
            Assert.Equal(new EmpresaDescadastrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
            // A second removal of the same identity is refused as not found, which shows the first
            // removal took effect.
            Assert.Equal(new EmpresaNaoEncontrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
        }

        [Fact]
        public async Task EmpresaNaoRepeteIdentidadeNemNome()
        {
            Assert.Equal(new EmpresaCadastrada(7001, "Empresa Sete"), Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(7001, "Empresa Sete"))));
            // Identity and name are checked separately: reusing 7001 with a new name gives the
            // identity refusal, and reusing the name without an identity gives the name refusal.
            Assert.Equal(new IdentidadeEmpresaJaExiste(7001), Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(7001, "Empresa Oito"))));
            Assert.Equal(new NomeEmpresaJaExiste("Empresa Sete"), Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Sete"))));
            // No test here registers "Solribex", so this expects a company of that name to be
            // present in the test database already.
            Assert.Equal(new NomeEmpresaJaExiste("Solribex"), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(7001, "Solribex"))));
            // Renaming to the current name is not a change, so no event is expected.
            Assert.Empty(await banco.Enviar(new AlterarNomeEmpresa(7001, "Empresa Sete")));
            Assert.Equal(new EmpresaNaoEncontrada(7999), Assert.Single(await banco.Enviar(new AlterarNomeEmpresa(7999, "Empresa Nenhuma"))));
        }

        [Fact]
        public async Task EmpresaSemIdentidadeNaoRecebeUmaIdentidadeJaDada()
        {
            var anterior = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Anterior")))).Identidade;
            // If the first company got identity n, the second is registered with n + 1 explicitly,
            // and the third, without an identity, must still be accepted. The test checks only the
            // event type, not which identity it receives.
            Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(anterior + 1, "Empresa Dada"))));
            Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa Seguinte"))));
        }

        [Fact]
        public async Task FrenteTrabalhoECadastradaRenomeadaComPermissoesAlteradasEDescadastrada()
        {
            var frente = Assert.IsType<FrenteTrabalhoCadastrada>(Assert.Single(
                await banco.Enviar(new CadastrarFrenteTrabalho("Frente Um", "Permitido", "NaoPermitido"))));
            // The creation event keeps the two permission strings in the order sent: planning
            // first, planning view second.
            Assert.Equal(("Permitido", "NaoPermitido"), (frente.PermissaoPlanejamento, frente.PermissaoVisualizacaoPlanejamento));
            var id = frente.Identidade;

            Assert.Equal(new NomeFrenteTrabalhoAlterado(id, "Frente Dois"), Assert.Single(await banco.Enviar(new AlterarNomeFrenteTrabalho(id, "Frente Dois"))));
            Assert.Equal(new PermissaoPlanejamentoFrenteTrabalhoAlterada(id, "NaoPermitido"),
                Assert.Single(await banco.Enviar(new AlterarPermissaoPlanejamentoFrenteTrabalho(id, "NaoPermitido"))));
            Assert.Equal(new PermissaoVisualizacaoPlanejamentoFrenteTrabalhoAlterada(id, "Permitido"),
                Assert.Single(await banco.Enviar(new AlterarPermissaoVisualizacaoPlanejamentoFrenteTrabalho(id, "Permitido"))));
            // Sending the permission it already holds produces no event.
            Assert.Empty(await banco.Enviar(new AlterarPermissaoVisualizacaoPlanejamentoFrenteTrabalho(id, "Permitido")));
            Assert.Equal(new FrenteTrabalhoDescadastrada(id), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(id))));
        }

        [Fact]
        public async Task FrenteTrabalhoRecusaIdentidadeENomeQueExistemEAusente()
        {
            Assert.Equal(new FrenteTrabalhoCadastrada(30001, "Frente Trinta", "Permitido", "Permitido"),
                Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(30001, "Frente Trinta", "Permitido", "Permitido"))));
            Assert.Equal(new IdentidadeFrenteTrabalhoJaExiste(30001),
                Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalhoComIdentidade(30001, "Frente Outra", "Permitido", "Permitido"))));
            Assert.Equal(new NomeFrenteTrabalhoJaExiste("Frente Trinta"),
                Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalho("Frente Trinta", "Permitido", "Permitido"))));
            // This name-only registration succeeds, and its name is then refused as a new name for
            // 30001, so renames are checked against every work front.
            Assert.IsType<FrenteTrabalhoCadastrada>(Assert.Single(await banco.Enviar(new CadastrarFrenteTrabalho("Frente Trinta e Um", "Permitido", "Permitido"))));
            Assert.Equal(new NomeFrenteTrabalhoJaExiste("Frente Trinta e Um"),
                Assert.Single(await banco.Enviar(new AlterarNomeFrenteTrabalho(30001, "Frente Trinta e Um"))));

            Assert.Equal(new FrenteTrabalhoNaoEncontrada(39999), Assert.Single(await banco.Enviar(new AlterarNomeFrenteTrabalho(39999, "Frente Nenhuma"))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(39999), Assert.Single(await banco.Enviar(new AlterarPermissaoPlanejamentoFrenteTrabalho(39999, "Permitido"))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(39999),
                Assert.Single(await banco.Enviar(new AlterarPermissaoVisualizacaoPlanejamentoFrenteTrabalho(39999, "Permitido"))));
            Assert.Equal(new FrenteTrabalhoNaoEncontrada(39999), Assert.Single(await banco.Enviar(new DescadastrarFrenteTrabalho(39999))));
        }

        [Fact]
        public async Task TurnoECadastradoAlteradoReassociadoEDescadastrado()
        {
            var empresa = Assert.IsType<EmpresaCadastrada>(Assert.Single(await banco.Enviar(new CadastrarEmpresa("Empresa do Turno")))).Identidade;
            // The shift is registered with company -1, start hour 6 and end hour 14.5, and the
            // tuple check reads those three fields back from the creation event.
            var turno = Assert.IsType<TurnoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTurno("Turno Um", -1, 6, 14.5f))));
            Assert.Equal((-1, 6.0, 14.5), (turno.Empresa, turno.HoraInicio, turno.HoraFim));
            var id = turno.Identidade;

            Assert.Equal(new NomeTurnoAlterado(id, "Turno Dois"), Assert.Single(await banco.Enviar(new AlterarNomeTurno(id, "Turno Dois"))));
            Assert.Equal(new HorarioTurnoAlterado(id, 7, 15.5f), Assert.Single(await banco.Enviar(new AlterarHorarioTurno(id, 7, 15.5f))));
            // Sending the same hours again yields no event.
            Assert.Empty(await banco.Enviar(new AlterarHorarioTurno(id, 7, 15.5f)));
            Assert.Equal(new EmpresaTurnoReassociada(id, empresa), Assert.Single(await banco.Enviar(new ReassociarEmpresaTurno(id, empresa))));
            // Once the shift points at the company, the company's removal is refused. It succeeds
            // only after AlterarTurno moves the shift back to -1 and the shift is removed.
            Assert.Equal(new NaoPermitidoDescadastrarEmpresaComSubordinados(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
            // All three values differ, so three events come back in the order name, hours,
            // company; a start of 22 with an end of 6 is accepted even though the end hour is the
            // lower one.
            Assert.Equal([new NomeTurnoAlterado(id, "Turno Três"), new HorarioTurnoAlterado(id, 22, 6), new EmpresaTurnoReassociada(id, -1)],
                await banco.Enviar(new AlterarTurno(id, "Turno Três", 22, 6, -1)));
            Assert.Equal(new TurnoDescadastrado(id), Assert.Single(await banco.Enviar(new DescadastrarTurno(id))));
            Assert.Equal(new EmpresaDescadastrada(empresa), Assert.Single(await banco.Enviar(new DescadastrarEmpresa(empresa))));
        }

        [Fact]
        public async Task TurnoRecusaIdentidadeNomeEmpresaEAusente()
        {
            Assert.Equal(new TurnoCadastrado(30101, "Turno Trinta", -1, 8, 17),
                Assert.Single(await banco.Enviar(new CadastrarTurnoComIdentidade(30101, "Turno Trinta", -1, 8, 17))));
            Assert.Equal(new IdentidadeTurnoJaExiste(30101), Assert.Single(await banco.Enviar(new CadastrarTurnoComIdentidade(30101, "Turno Outro", -1, 8, 17))));
            Assert.Equal(new NomeTurnoJaExiste("Turno Trinta"), Assert.Single(await banco.Enviar(new CadastrarTurno("Turno Trinta", -1, 8, 17))));
            Assert.IsType<TurnoCadastrado>(Assert.Single(await banco.Enviar(new CadastrarTurno("Turno Trinta e Um", -1, 8, 17))));
            Assert.Equal(new NomeTurnoJaExiste("Turno Trinta e Um"), Assert.Single(await banco.Enviar(new AlterarNomeTurno(30101, "Turno Trinta e Um"))));
            // The company check applies both on registration and on reassociation, and 39999 is
            // refused in each case.
            Assert.Equal(new EmpresaNaoEncontrada(39999), Assert.Single(await banco.Enviar(new CadastrarTurno("Turno Órfão", 39999, 8, 17))));
            Assert.Equal(new EmpresaNaoEncontrada(39999), Assert.Single(await banco.Enviar(new ReassociarEmpresaTurno(30101, 39999))));

            Assert.Equal(new TurnoNaoEncontrado(39999), Assert.Single(await banco.Enviar(new AlterarNomeTurno(39999, "Turno Nenhum"))));
            Assert.Equal(new TurnoNaoEncontrado(39999), Assert.Single(await banco.Enviar(new AlterarHorarioTurno(39999, 8, 17))));
            Assert.Equal(new TurnoNaoEncontrado(39999), Assert.Single(await banco.Enviar(new ReassociarEmpresaTurno(39999, -1))));
            Assert.Equal(new TurnoNaoEncontrado(39999), Assert.Single(await banco.Enviar(new DescadastrarTurno(39999))));
        }
    }
}
