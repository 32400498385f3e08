/*
 * The one route to PostgreSQL through Dapper. Create makes a unit of work, and its Begin opens one
 * connection and transaction and keeps them in a ContextoTransacao. Executar runs a statement on
 * that transaction when handed that context, or on a fresh connection that commits by itself
 * otherwise. Consultar always opens its own connection. Under PostgreSQL's isolation it therefore
 * never sees writes that a unit of work has not yet committed.
 */
using Dapper;
using Npgsql;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Infraestrutura.Persistencia
{
    /// <summary>The PostgreSQL database: its units of work, and the statements that the repositories run.</summary>
    internal sealed class BancoDados(NpgsqlDataSource fonte) : UnitOfWorkFactory
    {
        /// <summary>
        /// Nothing is opened here; Context stays null until Begin is awaited.
        /// </summary>
        public UnitOfWork Create(CancellationToken cancellationToken) => new UnidadeTrabalho(fonte, cancellationToken);

        /// <summary>Runs a statement in the unit of work of the context, or by itself where the context has none.</summary>
        public async Task Executar(string sql, object parametros, WorkContext contexto)
        {
            // Only a context that Begin made carries a transaction. Any other WorkContext takes
            // the path below, where the statement commits on its own.
            if (contexto is ContextoTransacao transacao)
            {
                await transacao.Conexao.ExecuteAsync(new CommandDefinition(sql, parametros, transacao.Transacao, cancellationToken: contexto.CancellationToken)).NoSync();
                return;
            }
            // Disposed when the method ends, which hands the connection back to the data source.
            await using var conexao = await fonte.OpenConnectionAsync(contexto.CancellationToken).ConfigureAwait(false);
            await conexao.ExecuteAsync(new CommandDefinition(sql, parametros, cancellationToken: contexto.CancellationToken)).NoSync();
        }

        /// <summary>The one row, or value, that a query answers; default where it answers none.</summary>
        public async Task<T> Consultar<T>(string sql, object parametros, CancellationToken cancellationToken)
        {
            await using var conexao = await fonte.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);
            // More than one row throws. No row gives default(T): null for a class, false for bool,
            // 0 for int.
            return await conexao.QuerySingleOrDefaultAsync<T>(new CommandDefinition(sql, parametros, cancellationToken: cancellationToken)).NoSync();
        }

        private sealed class ContextoTransacao(NpgsqlConnection conexao, NpgsqlTransaction transacao, CancellationToken cancellationToken)
            : WorkContext(cancellationToken)
        {
            public NpgsqlConnection Conexao { get; } = conexao;

            public NpgsqlTransaction Transacao { get; } = transacao;
        }

        private sealed class UnidadeTrabalho(NpgsqlDataSource fonte, CancellationToken cancellationToken) : UnitOfWork
        {
            private ContextoTransacao contexto;

            public WorkContext Context => contexto;

            public async Task Begin()
            {
                // If BeginTransactionAsync fails, no context holds the connection for Dispose, so
                // it is released here before the error goes on.
                var conexao = await fonte.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);
                try
                {
                    contexto = new ContextoTransacao(conexao, await conexao.BeginTransactionAsync(cancellationToken).ConfigureAwait(false), cancellationToken);
                }
                catch
                {
                    await conexao.DisposeAsync().ConfigureAwait(false);
                    throw;
                }
            }

            /// <summary>
            /// Throws if Begin was never awaited, since contexto is still null.
            /// </summary>
            public void Commit() => contexto.Transacao.Commit();

            /// <summary>Rolls back what was not committed.</summary>
            public void Dispose()
            {
                // Disposing an Npgsql transaction that was not committed rolls it back. The null
                // checks let a unit that never began, or failed to begin, be disposed.
                contexto?.Transacao.Dispose();
                contexto?.Conexao.Dispose();
            }
        }
    }
}
