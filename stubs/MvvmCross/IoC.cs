// Stand-in for MvvmCross's IoC (Mvx, MvvmCross.IoC): singletons, lazy singletons, constructor injection and the
// CreatableTypes().EndingWith().AsInterfaces().RegisterAsLazySingleton() type scan.
using System.Reflection;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; set; }

        // Writes a fault of fire-and-forget work to the log (when a log factory is registered) instead of losing it.
        internal static void LogError(Exception ex, string what)
        {
            if (IoCProvider != null && IoCProvider.TryResolve<ILoggerFactory>(out var factory))
                factory.CreateLogger("MvvmCross").LogError(ex, "{What} failed", what);
            else
                Console.Error.WriteLine($"{what} failed: {ex}");
        }

        internal static async void Forget(Func<Task> work, string what)
        {
            try { await work(); }
            catch (Exception ex) { LogError(ex, what); }
        }
    }

    /// <summary>Tells the linker to keep a type's members; nothing is trimmed here.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterSingleton(Type tInterface, object theObject);
        /// <summary>Not in the brief: the lazy, shared instance that RegisterAsLazySingleton gives each interface.</summary>
        void RegisterSingleton(Type tInterface, Func<object> theConstructor);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton(Type tInterface, Type tType);
        void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool CanResolve<T>() where T : class;
        object IoCConstruct(Type type);
        T IoCConstruct<T>() where T : class;
    }

    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new();

        /// <summary>A fresh container for each app start, set as Mvx.IoCProvider.</summary>
        public static IMvxIoCProvider Initialize()
        {
            var provider = new MvxIoCProvider();
            provider.RegisterSingleton<IMvxIoCProvider>(provider);
            return Mvx.IoCProvider = provider;
        }

        internal static Func<object> Once(Func<object> create)
        {
            object instance = null;
            var gate = new object();
            return () => { lock (gate) return instance ??= create(); };
        }

        private void Set(Type type, Func<object> resolver) { lock (_resolvers) _resolvers[type] = resolver; }

        private bool TryGet(Type type, out Func<object> resolver) { lock (_resolvers) return _resolvers.TryGetValue(type, out resolver); }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class => Set(typeof(TInterface), () => theObject);
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class => Set(typeof(TInterface), Once(theConstructor));
        public void RegisterSingleton(Type tInterface, object theObject) => Set(tInterface, () => theObject);
        public void RegisterSingleton(Type tInterface, Func<object> theConstructor) => Set(tInterface, Once(theConstructor));
        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => LazyConstructAndRegisterSingleton(typeof(TInterface), typeof(TType));
        public void LazyConstructAndRegisterSingleton(Type tInterface, Type tType) => Set(tInterface, Once(() => IoCConstruct(tType)));
        public void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Set(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        /// <summary>
        /// For a type with nothing registered, MvvmCross throws MvxIoCResolveException; this stub
        /// throws InvalidOperationException, so a catch written for the MvvmCross type does not
        /// catch it here.
        /// </summary>
        public object Resolve(Type type)
            => TryGet(type, out var resolver) ? resolver() : throw new InvalidOperationException($"Failed to resolve type {type.FullName}: nothing is registered for it");

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = TryGet(typeof(T), out var resolver) ? resolver() as T : null;
            return resolved != null;
        }

        public bool CanResolve<T>() where T : class => TryGet(typeof(T), out _);

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>Uses the public constructor with the most parameters and resolves each of them.</summary>
        public object IoCConstruct(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                       ?? throw new InvalidOperationException($"{type.FullName} has no public constructor");
            var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            try { return ctor.Invoke(args); }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(ex.InnerException);
                throw;
            }
        }
    }

    /// <summary>Kept only so LinkerPleaseInclude compiles.</summary>
    public class MvxPropertyInjector { }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>One instance per implementation type, built on first resolve and shared by all its interfaces.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var instance = MvxIoCProvider.Once(() => Mvx.IoCProvider.IoCConstruct(pair.ImplementationType));
                foreach (var serviceType in pair.ServiceTypes)
                    Mvx.IoCProvider.RegisterSingleton(serviceType, instance);
            }
        }
    }
}
