/*
 * Maps an aggregate to one PostgreSQL table by reflection over its row type TLinha. The parameters
 * of TLinha's first public constructor name the columns in order, and the first colunasIdentidade
 * of them form the primary key. Subclasses supply Linha and Agregado to convert between row and
 * aggregate. Where the identity has several parts or no Valor property, they also override Chave.
 * Reads run on their own connection through Consultar, while writes go through Executar in the
 * unit of work that the context carries.
 */
using Dapper;
using Solribex.Capacidade.Dominio.Campo.Modelo;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao.Versionamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Infraestrutura.Persistencia
{
    /// <summary>
    /// An aggregate's table: one plain column for each parameter of its row record, in order, the first ones its identity,
    /// and a sequence for new identities.
    /// </summary>
    internal abstract class RepositorioPostgres<TAgregado, TIdentidade, TLinha>(BancoDados banco, string tabela, int colunasIdentidade = 1)
        : Repositorio<TAgregado, TIdentidade> where TAgregado : class
    {
        /// <summary>
        /// Column types by CLR type, with nullable types unwrapped first. Any other type, such as
        /// string, becomes text.
        /// </summary>
        private static readonly Dictionary<Type, string> tipos = new()
        {
            [typeof(int)] = "integer", [typeof(long)] = "bigint", [typeof(double)] = "double precision",
            [typeof(decimal)] = "numeric", [typeof(bool)] = "boolean", [typeof(DateTime)] = "timestamptz",
        };

        private static readonly System.Reflection.ParameterInfo[] colunas = typeof(TLinha).GetConstructors()[0].GetParameters();

        private static readonly string lista = string.Join(", ", colunas.Select(c => c.Name));

        private string Onde => string.Join(" and ", colunas.Take(colunasIdentidade).Select(c => $"{c.Name} = @{c.Name}"));

        protected abstract TLinha Linha(TAgregado agregado);

        protected abstract TAgregado Agregado(TLinha linha);

        /// <summary>The values of the identity's columns.</summary>
        protected virtual object[] Chave(TIdentidade identidade) => [typeof(TIdentidade).GetProperty("Valor")!.GetValue(identidade)];

        /// <summary>
        /// Both statements say "if not exists", so a rerun leaves an existing table and sequence as
        /// they are. A table whose row type has changed is not altered.
        /// </summary>
        public Task CriarEstrutura(CancellationToken cancellationToken)
        {
            // For example, int Numero gives "Numero integer", DateTime? Data gives "Data
            // timestamptz" and string Nome gives "Nome text".
            var definicoes = colunas.Select(c => $"{c.Name} {tipos.GetValueOrDefault(Nullable.GetUnderlyingType(c.ParameterType) ?? c.ParameterType, "text")}");
            var chave = string.Join(", ", colunas.Take(colunasIdentidade).Select(c => c.Name));
            return banco.Executar($"create table if not exists {tabela} ({string.Join(", ", definicoes)}, primary key ({chave}));"
                + $" create sequence if not exists {tabela}_identidade", null, cancellationToken.ToWorkContext());
        }

        public async Task<TAgregado> Restaurar(TIdentidade identidade, CancellationToken cancellationToken)
        {
            var linha = await banco.Consultar<TLinha>($"select {lista} from {tabela} where {Onde}", Parametros(identidade), cancellationToken).NoSync();
            // Where TLinha is a class, a missing row comes back as null and so gives a null
            // aggregate.
            return linha == null ? null : Agregado(linha);
        }

        public Task<bool> Existe(TIdentidade identidade, CancellationToken cancellationToken) =>
            banco.Consultar<bool>($"select exists (select 1 from {tabela} where {Onde})", Parametros(identidade), cancellationToken);

        public Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken) => ValorExiste("nome", nome, cancellationToken);

        /// <summary>Whether a row holds, in the column, the value's <c>Valor</c>.</summary>
        protected Task<bool> ValorExiste(string coluna, object valor, CancellationToken cancellationToken) =>
            banco.Consultar<bool>($"select exists (select 1 from {tabela} where {coluna} = @Valor)", valor, cancellationToken);

        /// <summary>
        /// The sequence can lag rows inserted with explicit identities, so it is raised to at least
        /// one past the largest first column. With the sequence at 4 and max 10, nextval gives 5,
        /// greatest gives 11, and setval stores and answers 11; an empty table gives at least 1.
        /// TIdentidade needs a public constructor that takes one int.
        /// </summary>
        public async Task<TIdentidade> CriarNovaIdentidade(CancellationToken cancellationToken) =>
            (TIdentidade)Activator.CreateInstance(typeof(TIdentidade),
                await banco.Consultar<int>($"select setval('{tabela}_identidade', greatest(nextval('{tabela}_identidade'),"
                    + $" (select coalesce(max({colunas[0].Name}), 0) + 1 from {tabela})))::int", null, cancellationToken).NoSync());

        /// <summary>
        /// The whole row from Linha binds one parameter per column.
        /// </summary>
        public Task Adicionar(TAgregado agregado, WorkContext context) =>
            banco.Executar($"insert into {tabela} ({lista}) values ({string.Join(", ", colunas.Select(c => "@" + c.Name))})", Linha(agregado), context);

        /// <summary>Updates the row's other columns; a row that has only its identity's has nothing to update.</summary>
        public Task Salvar(TAgregado agregado, WorkContext context) => colunas.Length == colunasIdentidade ? Task.CompletedTask :
            banco.Executar($"update {tabela} set {string.Join(", ", colunas.Skip(colunasIdentidade).Select(c => $"{c.Name} = @{c.Name}"))} where {Onde}",
                Linha(agregado), context);

        /// <summary>
        /// The whole row is bound, but only its identity columns are read by the where clause.
        /// </summary>
        public Task Remover(TAgregado agregado, WorkContext context) => banco.Executar($"delete from {tabela} where {Onde}", Linha(agregado), context);

        private DynamicParameters Parametros(TIdentidade identidade)
        {
            var parametros = new DynamicParameters();
            var valores = Chave(identidade);
            // Chave must give at least colunasIdentidade values, in column order.
            for (var i = 0; i < colunasIdentidade; i++) parametros.Add(colunas[i].Name, valores[i]);
            return parametros;
        }
    }
}
