// Stand-in for the maker's unit of work abstractions (Solribex.Domain.Application, Solribex.Domain.Model),
// which can't be had; the infrastructure implements them. Also Solribex.Domain.Application.Extensions, a namespace
// that the use cases only import.
namespace Solribex
{
    /// <summary>
    /// The factory as the use cases name it without importing Solribex.Domain.Application: a type of an enclosing
    /// namespace, found before the imported ones.
    /// </summary>
    public interface UnitOfWorkFactory : Domain.Application.UnitOfWorkFactory;
}

namespace Solribex.Domain.Application
{
    public interface UnitOfWorkFactory
    {
        UnitOfWork Create(CancellationToken cancellationToken);
    }

    public interface UnitOfWork : IDisposable
    {
        Model.WorkContext Context { get; }

        Task Begin();

        void Commit();
    }
}

namespace Solribex.Domain.Model
{
    /// <summary>Where a repository's statements run; this base one commits each statement by itself.</summary>
    public class WorkContext(CancellationToken cancellationToken)
    {
        public CancellationToken CancellationToken { get; } = cancellationToken;
    }

    public static class WorkContextExtensions
    {
        public static WorkContext ToWorkContext(this CancellationToken cancellationToken) => new(cancellationToken);
    }
}

namespace Solribex.Domain.Application.Extensions
{
    /// <summary>The use cases only import this namespace: it has to exist.</summary>
    public static class ApplicationExtensions;
}
