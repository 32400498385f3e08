// Stand-in for the maker's Solribex.Infrastructure.DependencyInversion, which can't be had:
// a container builder over Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Infrastructure.DependencyInversion
{
    public sealed record ContainerRegistration(Action<IServiceCollection> Register);

    public enum InstanceMode { Transient }

    public enum TagDependencia { CapacidadeCampoComInversaoDependencias }

    /// <summary>Only has to exist: the builder's lists register the classes that bear it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ImplementationAttribute(Type service, InstanceMode mode) : Attribute
    {
        public Type Service { get; } = service;

        public InstanceMode Mode { get; } = mode;

        public int Tags { get; set; }
    }

    /// <summary>Only has to exist: the builder's lists register the classes that bear it.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InjectableAttribute(Type service) : Attribute
    {
        public Type Service { get; } = service;
    }

    public abstract class ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registrations, bool validateOnBuild)
    {
        private readonly ContainerRegistration[] registrations = registrations.ToArray();

        /// <summary>Registers T once, as a singleton, under itself and under each interface it implements.</summary>
        protected static ContainerRegistration CreateSingleton<T>() where T : class => new(services =>
        {
            services.AddSingleton<T>();
            foreach (var contract in typeof(T).GetInterfaces()) services.AddSingleton(contract, provider => provider.GetRequiredService<T>());
        });

        private bool ValidateOnBuild => validateOnBuild;

        public static ServiceProvider Build(params ImmutableContainerBuilder[] builders)
        {
            var services = new ServiceCollection();
            services.AddSingleton<Bus>();
            foreach (var builder in builders)
                foreach (var registration in builder.registrations) registration.Register(services);
            return services.BuildServiceProvider(new ServiceProviderOptions { ValidateOnBuild = builders.Any(b => b.ValidateOnBuild) });
        }
    }
}

namespace Solribex.Infrastructure.DependencyInversion.AutoRegistration
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceRegistrationAttribute(params Type[] services) : Attribute
    {
        public Type[] Services { get; } = services;
    }
}

namespace Solribex.Infrastructure.DependencyInversion.Extensions
{
    /// <summary>The use cases only import this namespace: it has to exist.</summary>
    public static class ContainerExtensions;
}
