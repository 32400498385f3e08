/*
 * Creates, reads, inserts and updates the stored structure version through plain SQL, without the
 * shared base repository.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVersionamento.AgregadoVersao;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    /// <summary>The version of the database's structure, one row in the table versao.</summary>
    internal sealed class RepositorioVersaoPostgres(BancoDados banco) : RepositorioVersao
    {
        private sealed record LinhaVersao(string Valor, DateTime UltimaAtualizacao);

        public Task CriarEstrutura(CancellationToken cancellationToken) =>
            banco.Executar("create table if not exists versao (valor text, ultimaatualizacao timestamptz)", null, cancellationToken.ToWorkContext());

        public async Task<Versao> Restaurar(CancellationToken cancellationToken)
        {
            // to_regclass yields null when no relation named versao exists. A database without the
            // table therefore gives no version instead of a query error.
            if (!await banco.Consultar<bool>("select to_regclass('versao') is not null", null, cancellationToken).NoSync()) return null;
            var linha = await banco.Consultar<LinhaVersao>("select valor, ultimaatualizacao from versao", null, cancellationToken).NoSync();
            // No row also gives null. Otherwise the text, for example 1.2.0, is parsed with
            // Version.Parse.
            return linha == null ? null : new Versao(Version.Parse(linha.Valor), linha.UltimaAtualizacao);
        }

        public Task Adicionar(Versao versao, WorkContext context) =>
            banco.Executar("insert into versao (valor, ultimaatualizacao) values (@Valor, @UltimaAtualizacao)", Linha(versao), context);

        /// <summary>
        /// The update has no where clause and changes every row. On an empty table it changes
        /// nothing, so the first version must go through Adicionar.
        /// </summary>
        public Task Salvar(Versao versao, WorkContext context) =>
            banco.Executar("update versao set valor = @Valor, ultimaatualizacao = @UltimaAtualizacao", Linha(versao), context);

        private static LinhaVersao Linha(Versao versao) => new(versao.Valor.ToString(), versao.UltimaAtualizacao);
    }
}
