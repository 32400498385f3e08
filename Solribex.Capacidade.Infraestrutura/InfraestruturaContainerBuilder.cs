/*
 * Registers the infrastructure services through IServiceCollection: a PostgreSQL data source built
 * from the connection string, BancoDados, the reference-count handlers and the Postgres
 * repositories, all as singletons. GetRegistrations yields them lazily, and Compor builds the
 * provider from this builder together with GicCampoCapacidadeServicosContainerBuilder. Every
 * service here is a single instance that lasts as long as the provider, so each must keep no
 * per-request state. ObterSomaReferencias and the activity repositories capture only BancoDados.
 */
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Solribex.Capacidade.Dominio.Campo.CasosDeUso.DependencyInversion;
using Solribex.Capacidade.Infraestrutura.Consultas;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Capacidade.Infraestrutura.Repositorios;
using Solribex.Infrastructure.DependencyInversion;

namespace Solribex.Capacidade.Infraestrutura
{
    /// <summary>The PostgreSQL database, its unit of work, the repositories and the ObterSomaReferencias* handlers.</summary>
    public sealed class InfraestruturaContainerBuilder(string conexao) : ImmutableContainerBuilder(GetRegistrations(conexao), true)
    {
        /// <summary>The one composition of the program, that the server and the tests both use.</summary>
        public static ServiceProvider Compor(string conexao) =>
            Build(new GicCampoCapacidadeServicosContainerBuilder(), new InfraestruturaContainerBuilder(conexao));

        /// <summary>
        /// An iterator: nothing in it runs until the sequence is enumerated, and the connection
        /// string is only captured here, not opened.
        /// </summary>
        private static IEnumerable<ContainerRegistration> GetRegistrations(string conexao)
        {
            // The factory runs when the data source is first resolved, so a malformed connection
            // string fails then rather than at registration. The one NpgsqlDataSource pools
            // connections for every later user.
            yield return new ContainerRegistration(services => services.AddSingleton(_ => NpgsqlDataSource.Create(conexao)));
            // ObterSomaReferencias and the activity repositories take this BancoDados through
            // their primary constructors.
            yield return CreateSingleton<BancoDados>();
            // All the partial ObterSomaReferencias declarations form this one class, so every
            // module's count handler lives in the instance registered here.
            yield return CreateSingleton<ObterSomaReferencias>();
            // The lines that follow register the repositories; each is created once and reused.
            yield return CreateSingleton<RepositorioVersaoPostgres>();
            yield return CreateSingleton<RepositorioEmpresaPostgres>();
            yield return CreateSingleton<RepositorioChecklistImplementoPostgres>();
            yield return CreateSingleton<RepositorioItemChecklistImplementoPostgres>();
            yield return CreateSingleton<RepositorioFrenteTrabalhoPostgres>();
            yield return CreateSingleton<RepositorioTurnoPostgres>();
            yield return CreateSingleton<RepositorioChecklistVeiculoPostgres>();
            yield return CreateSingleton<RepositorioItemChecklistVeiculoPostgres>();
            yield return CreateSingleton<RepositorioFrotaPostgres>();
            yield return CreateSingleton<RepositorioVeiculoPostgres>();
            yield return CreateSingleton<RepositorioDispositivoPostgres>();
            yield return CreateSingleton<RepositorioFazendaPostgres>();
            yield return CreateSingleton<RepositorioBlocoPostgres>();
            yield return CreateSingleton<RepositorioTalhaoPostgres>();
            yield return CreateSingleton<RepositorioPessoaPostgres>();
            yield return CreateSingleton<RepositorioCategoriaProdutoPostgres>();
            yield return CreateSingleton<RepositorioTipoProdutoPostgres>();
            yield return CreateSingleton<RepositorioProdutoPostgres>();
            yield return CreateSingleton<RepositorioReceitaPostgres>();
            yield return CreateSingleton<RepositorioTipoEventoAlarmePostgres>();
            yield return CreateSingleton<RepositorioTipoEventoGastoPostgres>();
            yield return CreateSingleton<RepositorioTipoEventoManutencaoPostgres>();
            yield return CreateSingleton<RepositorioTipoEventoOcupacaoPostgres>();
            yield return CreateSingleton<RepositorioTipoEventoSensorPostgres>();
            yield return CreateSingleton<RepositorioEventoAlarmePostgres>();
            yield return CreateSingleton<RepositorioEventoGastoPostgres>();
            yield return CreateSingleton<RepositorioEventoManutencaoPostgres>();
            yield return CreateSingleton<RepositorioEventoOcupacaoPostgres>();
            yield return CreateSingleton<RepositorioEventoSensorPostgres>();
            yield return CreateSingleton<RepositorioAplicativoPostgres>();
            yield return CreateSingleton<RepositorioTipoAtividadePostgres>();
            yield return CreateSingleton<RepositorioAtividadePostgres>();
            // RepositorioOperacaoPostgres writes null risk text when an operation has no
            // recommendation.
            yield return CreateSingleton<RepositorioOperacaoPostgres>();
            // RepositorioReceitaOperacaoPostgres and RepositorioFrotaAtividadePostgres are keyed
            // by two identities; like the two implement link repositories further down, they
            // override Chave to give both.
            yield return CreateSingleton<RepositorioReceitaOperacaoPostgres>();
            yield return CreateSingleton<RepositorioFrotaAtividadePostgres>();
            yield return CreateSingleton<RepositorioPlanejamentoPostgres>();
            yield return CreateSingleton<RepositorioMicroPlanejamentoPostgres>();
            yield return CreateSingleton<RepositorioOrdemServicoPostgres>();
            yield return CreateSingleton<RepositorioMotoristaPostgres>();
            yield return CreateSingleton<RepositorioFrenteTrabalhoPlanejamentoPostgres>();
            yield return CreateSingleton<RepositorioFrenteTrabalhoMicroPlanejamentoPostgres>();
            yield return CreateSingleton<RepositorioFrenteTrabalhoOrdemServicoPostgres>();
            // RepositorioTipoImplementoPostgres keeps the checklist link nullable both when saving
            // and when loading.
            yield return CreateSingleton<RepositorioTipoImplementoPostgres>();
            yield return CreateSingleton<RepositorioImplementoPostgres>();
            // RepositorioImplementoOperacaoPostgres and RepositorioTipoImplementoAtividadePostgres
            // read their speed columns back as kilometres per hour.
            yield return CreateSingleton<RepositorioImplementoOperacaoPostgres>();
            yield return CreateSingleton<RepositorioTipoImplementoAtividadePostgres>();
            yield return CreateSingleton<RepositorioConfiguracaoOperacaoPostgres>();
            yield return CreateSingleton<RepositorioProdutoAplicacaoPostgres>();
            yield return CreateSingleton<RepositorioSecaoProdutoAplicacaoPostgres>();
            yield return CreateSingleton<RepositorioControladorPostgres>();
            yield return CreateSingleton<RepositorioSecaoControladorPostgres>();
            yield return CreateSingleton<RepositorioSensorConfiguracaoOperacaoPostgres>();
            yield return CreateSingleton<RepositorioSensorProdutoAplicacaoPostgres>();
            yield return CreateSingleton<RepositorioSensorSecaoProdutoAplicacaoPostgres>();
            yield return CreateSingleton<RepositorioSensorControladorPostgres>();
            yield return CreateSingleton<RepositorioContratoEstrategicoPostgres>();
            yield return CreateSingleton<RepositorioContratoTaticoPostgres>();
            yield return CreateSingleton<RepositorioContratoOperacionalPostgres>();
            yield return CreateSingleton<RepositorioReceitaContratoOperacionalPostgres>();
            yield return CreateSingleton<RepositorioMissaoPostgres>();
            yield return CreateSingleton<RepositorioReceitaMissaoPostgres>();
        }
    }
}
