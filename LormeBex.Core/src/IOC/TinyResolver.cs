/*
 * Adapts a TinyIoC container to IResolver. The single-object Resolve overloads pass
 * FailUnregisteredAndNameNotFound, so a type with no registration throws instead of being built on
 * the fly. When a TinyIoCResolutionException wraps another exception, such as one thrown by a
 * constructor or factory, that inner exception is thrown instead. ResolveAll and IsRegistered call
 * the container directly, without this handling.
 */
using System;
using System.Collections.Generic;

namespace LormeBex.Core.IOC
{
    using TinyIoC;
    [Preserve(AllMembers = true)]
    public class TinyResolver : IResolver
    {
        private readonly TinyIoCContainer container;

        public TinyResolver(TinyIoCContainer container)
        {
            this.container = container;
        }

        public T Resolve<T>() where T : class
        {
            try
            {
                return container.Resolve<T>(ResolveOptions.FailUnregisteredAndNameNotFound);
            }
            catch (TinyIoCResolutionException ex)
            {
                if (ex.InnerException != null)
                {
                    // The inner exception is thrown in place of the wrapper; the plain throw below
                    // keeps the wrapper and its stack when there is nothing inside it.
                    throw ex.InnerException;
                }

                throw;
            }
        }

        public object Resolve(Type type)
        {
            try
            {
                return container.Resolve(type, ResolveOptions.FailUnregisteredAndNameNotFound);
            }
            catch (TinyIoCResolutionException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                throw;
            }
        }

        public IEnumerable<T> ResolveAll<T>() where T : class
        {
            return container.ResolveAll<T>();
        }

        public IEnumerable<object> ResolveAll(Type type)
        {
            return container.ResolveAll(type);
        }

        public bool IsRegistered(Type type)
        {
            // CanResolve is called with the container's default options, not the strict ones that
            // the Resolve overloads pass.
            return container.CanResolve(type);
        }

        public bool IsRegistered<T>() where T : class
        {
            return container.CanResolve<T>();
        }

        public T Resolve<T>(NamedParameterOverloads parameters) where T : class
        {
            try
            {
                return container.Resolve<T>(parameters, ResolveOptions.FailUnregisteredAndNameNotFound);
            }
            catch (TinyIoCResolutionException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                throw;
            }
        }
    }
}
