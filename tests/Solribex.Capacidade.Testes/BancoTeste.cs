/*
 * Gives the test collection its own PostgreSQL database. The database is created through the
 * maintenance database on start, wired to the composed server, seeded by InicializarDados, and
 * dropped after the services are disposed. Tests reach the server through Enviar, Consultar and
 * Servico, or run raw SQL with Sql.
 */
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Infraestrutura;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Testes
{
    /// <summary>A fresh database on the local PostgreSQL, the server's composition over it, and its data initialised.</summary>
    public sealed class BancoTeste : IAsyncLifetime
    {
        /// <summary>
        /// The environment variable overrides a local default; only its host and credentials
        /// matter, since both derived connection strings replace the database name.
        /// </summary>
        private static readonly string conexaoServidor = Environment.GetEnvironmentVariable("ConnectionStrings__Campo")
            ?? "Host=localhost;Username=postgres;Password=postgres;Database=campo";

        /// <summary>
        /// A hex GUID with no hyphens keeps the name a valid unquoted identifier, so it can be
        /// spliced straight into create and drop.
        /// </summary>
        private readonly string nomeBanco = "campo_teste_" + Guid.NewGuid().ToString("N");

        private ServiceProvider servicos;

        public string Conexao => new NpgsqlConnectionStringBuilder(conexaoServidor) { Database = nomeBanco }.ConnectionString;

        private static string ConexaoManutencao => new NpgsqlConnectionStringBuilder(conexaoServidor) { Database = "postgres" }.ConnectionString;

        public IEnumerable<EventMessage> EventosDoInicio { get; private set; }

        public T Servico<T>() => servicos.GetRequiredService<T>();

        public async Task<EventMessage[]> Enviar(Command comando) => (await Servico<Bus>().Send(comando, default)).ToArray();

        public Task<T> Consultar<T>(Query<T> consulta) => Servico<Bus>().Send(consulta, default);

        public async Task Sql(string sql, string conexao = null)
        {
            await using var banco = new NpgsqlConnection(conexao ?? Conexao);
            await banco.OpenAsync();
            await new NpgsqlCommand(sql, banco).ExecuteNonQueryAsync();
        }

        public async Task InitializeAsync()
        {
            // Runs against the maintenance database, since the new one doesn't exist yet and
            // PostgreSQL won't drop a database while a session is connected to it.
            await Sql($"create database {nomeBanco}", ConexaoManutencao);
            servicos = InfraestruturaContainerBuilder.Compor(Conexao);
            EventosDoInicio = await Enviar(new InicializarDados(PreencherComDados: true));
        }

        public async Task DisposeAsync()
        {
            // Disposing first closes the server's connections; with (force) ends any that are
            // still open.
            await servicos.DisposeAsync();
            await Sql($"drop database {nomeBanco} with (force)", ConexaoManutencao);
        }
    }

    [CollectionDefinition(nameof(BancoTeste))]
    public sealed class ColecaoBancoTeste : ICollectionFixture<BancoTeste>;
}
