// Stand-in for the maker's Solribex.Dominio library, which can't be had: results, names and initialisation.
using Solribex.Domain.Application.Messaging;

namespace Solribex.Dominio.Aplicacao
{
    public static class Resultado
    {
        public static IEnumerable<EventMessage> NenhumEvento => [];

        public static IEnumerable<EventMessage> Evento(params EventMessage[] eventos) => eventos;
    }
}

namespace Solribex.Dominio.Aplicacao.Versionamento
{
    public interface RepositorioInicializavel
    {
        Task CriarEstrutura(CancellationToken cancellationToken);
    }
}

namespace Solribex.Dominio.Modelo
{
    public sealed record NomeEntidade(string Valor);

    public sealed record NomeCurtoEntidade(string Valor);

    public sealed record NenhumaAlteracaoFoiRealizada : DomainEvent;

    public abstract record DomainEvent;

    public sealed class DomainEventCollection(params DomainEvent[] events) : List<DomainEvent>(events)
    {
        public bool ContainsAnyOfType<T>() => this.OfType<T>().Any();
    }

    public static class EnumerableExtensions
    {
        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> itens) => itens ?? [];

        public static bool ContainsAnyOfType<T>(this IEnumerable<DomainEvent> eventos) => eventos.OfType<T>().Any();
    }
}
