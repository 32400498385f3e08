// Stand-in for the maker's unit of work abstractions (Solribex.Domain.Application, Solribex.Domain.Model),
// which can't be had; the infrastructure implements them. The factory stands in Solribex.Domain.Application.Messaging,
// the one namespace that every use case calling it imports.
namespace Solribex.Domain.Application.Messaging
{
    public interface UnitOfWorkFactory
    {
        UnitOfWork Create(CancellationToken cancellationToken);
    }
}

namespace Solribex.Domain.Application
{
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
