/*
 * Wraps a TinyIoC container behind IDependencyContainer. Each Register method forwards to the
 * container and returns this wrapper, so calls can be chained. GetResolver gives a TinyResolver
 * over the same container, so the resolver sees every registration made here, whether made before
 * or after it was created.
 */
using System;

namespace LormeBex.Core.IOC
{
    using TinyIoC;
    [Preserve(AllMembers = true)]
    public class TinyContainer : IDependencyContainer
    {
        private readonly TinyIoCContainer container;

        public TinyContainer(TinyIoCContainer container)
        {
            this.container = container;
        }

        public IResolver GetResolver()
        {
            return new TinyResolver(container);
        }

        public IDependencyContainer Register<T>(T instance) where T : class
        {
            // Registered under the compile-time type T, so resolving T returns this very object.
            container.Register(instance);
            return this;
        }

        public IDependencyContainer Register<T, TImpl>()
            where T : class
            where TImpl : class, T
        {
            container.Register<T, TImpl>();
            return this;
        }

        public IDependencyContainer RegisterSingle<T, TImpl>()
            where T : class
            where TImpl : class, T
        {
            // AsSingleton has TinyIoC build one TImpl on first resolve and reuse it afterwards.
            container.Register<T, TImpl>().AsSingleton();
            return this;
        }

        public IDependencyContainer Register<T>(Type type) where T : class
        {
            container.Register(typeof(T), type);
            return this;
        }

        public IDependencyContainer Register(Type type, Type impl)
        {
            container.Register(type, impl);
            return this;
        }

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            // The factory receives a new TinyResolver over the container that TinyIoC hands in;
            // the named parameters t are ignored.
            container.Register((c, t) => func.Invoke(new TinyResolver(c)));
            return this;
        }
    }
}
