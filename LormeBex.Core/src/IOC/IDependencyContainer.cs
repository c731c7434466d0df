using System;
namespace LormeBex.Core.IOC
{
    /// <summary>
    /// Represents a dependency container to which dependencies can be registeded.
    /// </summary>
    public interface IDependencyContainer
    {
        /// <summary>
        /// Returns an instance of the resolver for resolving dependencies.
        /// </summary>
        /// <returns>IResolver - resolver to use</returns>
        IResolver GetResolver();

        /// <summary>
        /// Registers an instance of an object to return for type T.  This means the singleton instance is fixed.
        /// </summary>
        /// <typeparam name="T">The type that will be requested</typeparam>
        /// <param name="instance">The instance that will be returned</param>
        /// <returns></returns>
        IDependencyContainer Register<T>(T instance) where T : class;

        /// <summary>
        /// Registers a type TImpl as type T.  Every time an instance is requested an instance of TImpl is created and returned.
        /// </summary>
        /// <typeparam name="T">The resolvable type</typeparam>
        /// <typeparam name="TImpl">The actual type that will be created</typeparam>
        /// <returns></returns>
        IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T;
        /// <summary>
        /// Returns the container for chaining, like the other Register methods; unlike
        /// Register&lt;T, TImpl&gt;, the name marks a single shared TImpl.
        /// </summary>
        IDependencyContainer RegisterSingle<T, TImpl>() where T : class where TImpl : class, T;
        IDependencyContainer Register<T>(Type type) where T : class;
        /// <summary>
        /// Non-generic form for types known only at run time.
        /// </summary>
        IDependencyContainer Register(Type type, Type impl);
        /// <summary>
        /// The factory receives the resolver, so it can resolve other dependencies while building
        /// T.
        /// </summary>
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
    }
}
