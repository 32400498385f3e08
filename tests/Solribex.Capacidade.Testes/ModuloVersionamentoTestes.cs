/*
 * These tests cover data initialization and version migration, driven through InicializarDados and
 * ObterVersao. The first test checks the shared fixture: its start-up produced one
 * DadosInicializados event for version 1.0.0, and a repeat initialization does nothing. It also
 * checks that seeded fleets, company, farm, block and plot refuse new records with the same name
 * or identity. The second test builds its own BancoTeste and rolls it back with raw SQL. It then
 * checks that one initialization upgrades it and a second changes nothing.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Blocos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Eventos;

namespace Solribex.Capacidade.Testes
{
    [Collection(nameof(BancoTeste))]
    public sealed class ModuloVersionamentoTestes(BancoTeste banco)
    {
        [Fact]
        public async Task UmBancoNovoRecebeEstruturaDadosIniciaisEVersao()
        {
            // EventosDoInicio holds what the fixture's own initialization returned, and a new
            // database yields exactly one event.
            Assert.Equal(new DadosInicializados("1.0.0"), Assert.Single(banco.EventosDoInicio));
            Assert.Equal("1.0.0", (await banco.Consultar(new ObterVersao())).Valor);
            // The stored version already matches, so initializing again returns no events.
            Assert.Empty(await banco.Enviar(new InicializarDados(PreencherComDados: true)));

            // Each seeded record shows up through the refusal that a duplicate of it triggers.
            foreach (var frota in new[] { "Posto e Oficina", "Tratores", "Colhedoras" })
                Assert.Equal(new NomeFrotaJaExiste(frota), Assert.Single(await banco.Enviar(new CadastrarFrota(frota, null))));
            Assert.Equal(new IdentidadeEmpresaJaExiste(-1), Assert.Single(await banco.Enviar(new CadastrarEmpresaComIdentidade(-1, "Outra"))));
            Assert.Equal(new NomeEmpresaJaExiste("Solribex"), Assert.Single(await banco.Enviar(new CadastrarEmpresa("Solribex"))));
            Assert.Equal(new NomeFazendaJaExiste("Genérico"), Assert.Single(await banco.Enviar(new CadastrarFazenda("Genérico", -1, null, null))));
            Assert.Equal(new IdentidadeBlocoJaExiste(-1), Assert.Single(await banco.Enviar(new CadastrarBlocoComIdentidade(-1, -1, "Outro", null, null))));
            Assert.Equal(new NomeTalhaoJaExiste("Genérico"), Assert.Single(await banco.Enviar(new CadastrarTalhao(-1, "Genérico", null, null))));
        }

        [Fact]
        public async Task UmBancoAntigoEMigradoUmaVez()
        {
            // This instance is created and started by hand rather than taken from the collection,
            // and it is disposed in the finally block.
            var antigo = new BancoTeste();
            await antigo.InitializeAsync();
            try
            {
                // Dropping the talhao table and setting the stored version to 0.9.0 make the
                // database look older than 1.0.0.
                await antigo.Sql("drop table talhao; update versao set valor = '0.9.0'");
                // An upgrade reports DadosAtualizados rather than DadosInicializados.
                Assert.Equal(new DadosAtualizados("1.0.0"), Assert.Single(await antigo.Enviar(new InicializarDados(PreencherComDados: true))));
                Assert.Empty(await antigo.Enviar(new InicializarDados(PreencherComDados: true)));
                // Registering a plot succeeds again, which needs the dropped talhao table to have
                // been recreated.
                Assert.IsType<TalhaoCadastrado>(Assert.Single(await antigo.Enviar(new CadastrarTalhao(-1, "Talhão migrado", null, null))));
            }
            finally
            {
                await antigo.DisposeAsync();
            }
        }
    }
}
