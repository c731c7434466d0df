/*
 * Resolves registered instances either by generic type or by Type, resolves all registrations of a
 * type, and checks whether a type is registered.
 */
using System;
using System.Collections.Generic;
using TinyIoC;

namespace LormeBex.Core
{
    /// <summary>
    /// A basic service for resolving instances
    /// </summary>
    public interface IResolver
    {
        T Resolve<T>() where T : class;

        /// <summary>
        /// TinyIoC's NamedParameterOverloads supply constructor arguments by parameter name for
        /// this one resolution.
        /// </summary>
        T Resolve<T>(NamedParameterOverloads parameters) where T : class;

        object Resolve(Type type);

        IEnumerable<T> ResolveAll<T>() where T : class;

        IEnumerable<object> ResolveAll(Type type);

        bool IsRegistered(Type type);

        bool IsRegistered<T>() where T : class;
    }
}
