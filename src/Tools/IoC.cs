/*
 * The IoC container. Services are registered by interface, either as an instance or as a class
 * that is made on first use (its constructor may be private). Every object the container makes or
 * is handed has its [Inject] properties, private ones and those of base classes included, filled
 * with the registered services.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Braletor.Goujianwu.Tools.IoC
{
    [AttributeUsage(AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }

    public class Container
    {
        public static Container Default { get; } = new Container();

        private ConcurrentDictionary<Type, Lazy<object>> Services { get; } =
            new ConcurrentDictionary<Type, Lazy<object>>();

        public void Register<TService>(TService instance) =>
            Services[typeof(TService)] = new Lazy<object>(() => instance);

        public void Register<TService, TImplementation>() where TImplementation : TService =>
            Services[typeof(TService)] = new Lazy<object>(() => Create(typeof(TImplementation)));

        public T Resolve<T>() => (T) Resolve(typeof(T));

        /// <summary>Null when nothing is registered under the type.</summary>
        public object Resolve(Type type) => Services.TryGetValue(type, out var service) ? service.Value : null;

        public T Create<T>() => (T) Create(typeof(T));

        public object Create(Type type) =>
            Inject(Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[0], null));

        public T Inject<T>(T target)
        {
            for (var type = target?.GetType(); type != null; type = type.BaseType)
                foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                                                            BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(p => p.IsDefined(typeof(InjectAttribute), true) && p.CanWrite))
                {
                    var service = Resolve(property.PropertyType);
                    if (service != null)
                        property.SetValue(target, service);
                }
            return target;
        }
    }
}
