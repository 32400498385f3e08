/*
 * Base model types for the aggregates. Alteracao.Aplicar is the change helper that AlterarNome and
 * the aggregates' other setters go through. Agregado fixes an identity at construction, the
 * repository interfaces load, add, save and remove aggregates, and Geometria compares contours by
 * value.
 */
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao.Versionamento;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo
{
    public static class Alteracao
    {
        /// <summary>Applies a new value; where it equals the current one, nothing changes.</summary>
        public static DomainEventCollection Aplicar<T>(T atual, T novo, Action<T> aplicar)
        {
            // object.Equals counts two nulls as equal. On equality, aplicar is skipped and the
            // NenhumaAlteracaoFoiRealizada event is the result; otherwise the value is set and the
            // returned collection is empty.
            if (Equals(atual, novo)) return new DomainEventCollection(new NenhumaAlteracaoFoiRealizada());
            aplicar(novo);
            return new DomainEventCollection();
        }
    }

    public abstract class Agregado<TIdentidade>(TIdentidade identidade)
    {
        public TIdentidade Identidade { get; } = identidade;
    }

    public abstract class AgregadoNomeado<TIdentidade>(TIdentidade identidade, NomeEntidade nome) : Agregado<TIdentidade>(identidade)
    {
        public NomeEntidade Nome { get; private set; } = nome;

        public DomainEventCollection AlterarNome(NomeEntidade novoNome) => Alteracao.Aplicar(Nome, novoNome, valor => Nome = valor);
    }

    public interface Repositorio<TAgregado, TIdentidade> : RepositorioInicializavel
    {
        Task<TAgregado> Restaurar(TIdentidade identidade, CancellationToken cancellationToken);

        Task Adicionar(TAgregado agregado, WorkContext context);

        Task Salvar(TAgregado agregado, WorkContext context);

        Task Remover(TAgregado agregado, WorkContext context);
    }

    /// <summary>The repository of an aggregate registered by name, with an identity that it is given or that it makes.</summary>
    public interface RepositorioNomeado<TAgregado, TIdentidade> : Repositorio<TAgregado, TIdentidade>
    {
        Task<bool> Existe(TIdentidade identidade, CancellationToken cancellationToken);

        Task<bool> NomeExiste(NomeEntidade nome, CancellationToken cancellationToken);

        Task<TIdentidade> CriarNovaIdentidade(CancellationToken cancellationToken);
    }

    /// <summary>A contour: its points, each as its coordinates.</summary>
    public sealed class Geometria(double[][] valor)
    {
        public double[][] Valor { get; } = valor;

        /// <summary>
        /// The Length check matters because Zip stops at the shorter array: [[0,0],[1,1]] against
        /// [[0,0]] would otherwise match. After that, each pair of points needs equal coordinates
        /// in the same order.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is Geometria outra && Valor.Length == outra.Valor.Length && Valor.Zip(outra.Valor).All(pontos => pontos.First.SequenceEqual(pontos.Second));

        /// <summary>
        /// Equal contours have equal point counts, so hashing the count keeps GetHashCode
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode() => Valor.Length;
    }
}
