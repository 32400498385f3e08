// Stand-in for the maker's Solribex.Domain.Application.Messaging, which can't be had:
// messages, handlers and the bus that hands each message to the handler of its runtime type.
using Microsoft.Extensions.DependencyInjection;

namespace Solribex.Domain.Application.Messaging
{
    public abstract record Command;

    public abstract record Query<TResult>;

    public abstract record EventMessage;

    public interface CommandHandler<TCommand> where TCommand : Command
    {
        Task<IEnumerable<EventMessage>> Handle(TCommand request, CancellationToken cancellationToken);
    }

    public interface QueryHandler<TQuery, TResult> where TQuery : Query<TResult>
    {
        Task<TResult> Handle(TQuery request, CancellationToken cancellationToken);
    }

    public sealed class Bus(IServiceProvider services)
    {
        public async Task<IEnumerable<EventMessage>> Send(Command command, CancellationToken cancellationToken) =>
            (IEnumerable<EventMessage>)await Send((object)command, cancellationToken).NoSync();

        public async Task<TResult> Send<TResult>(Query<TResult> query, CancellationToken cancellationToken) =>
            (TResult)await Send((object)query, cancellationToken).NoSync();

        public async Task<object> Send(object message, CancellationToken cancellationToken)
        {
            var type = message.GetType();
            var handlerType = message is Command
                ? typeof(CommandHandler<>).MakeGenericType(type)
                : typeof(QueryHandler<,>).MakeGenericType(type, ResultType(type));
            var handler = services.GetService(handlerType)
                ?? throw new InvalidOperationException($"No handler is registered for {type.Name}.");
            var task = (Task)handlerType.GetMethod("Handle")!.Invoke(handler, [message, cancellationToken])!;
            await task.NoSync();
            return task.GetType().GetProperty("Result")!.GetValue(task);
        }

        private static Type ResultType(Type queryType)
        {
            for (var type = queryType; type != null; type = type.BaseType)
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Query<>)) return type.GetGenericArguments()[0];
            throw new ArgumentException($"{queryType.Name} is not a command or a query.");
        }
    }

    public static class EventMessageExtensions
    {
        public static T FirstOfTypeOrDefault<T>(this IEnumerable<EventMessage> eventos) => eventos.OfType<T>().FirstOrDefault();
    }

    public static class TaskExtensions
    {
        public static System.Runtime.CompilerServices.ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);

        public static System.Runtime.CompilerServices.ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);
    }
}
