/*
 * Tracks a database structure version and when it last changed; it is not an aggregate, and its
 * repository restores it without an identity, can be initialized, and adds or saves it within a
 * WorkContext.
 */
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao.Versionamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVersionamento.AgregadoVersao
{
    /// <summary>The version of the database's structure.</summary>
    public sealed class Versao(Version valor, DateTime ultimaAtualizacao)
    {
        public static readonly Version VersaoAtual = new(1, 0, 0);

        /// <summary>
        /// Stamps the current UTC time as the last update.
        /// </summary>
        public Versao(Version valor) : this(valor, DateTime.UtcNow) { }

        public Version Valor { get; private set; } = valor;

        public DateTime UltimaAtualizacao { get; private set; } = ultimaAtualizacao;

        public DomainEventCollection Atualizar(Version novoValor) => Alteracao.Aplicar(Valor, novoValor, valor =>
        {
            // Both fields are written in the same setter, so the timestamp moves only when Aplicar
            // runs the setter for a new version.
            Valor = valor;
            UltimaAtualizacao = DateTime.UtcNow;
        });
    }

    public interface RepositorioLeituraVersao
    {
        Task<Versao> Restaurar(CancellationToken cancellationToken);
    }

    public interface RepositorioVersao : RepositorioLeituraVersao, RepositorioInicializavel
    {
        Task Adicionar(Versao versao, WorkContext context);

        Task Salvar(Versao versao, WorkContext context);
    }
}
