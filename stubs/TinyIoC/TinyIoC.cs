// Stand-in for the TinyIoC container (a one-file source library that is not served).
// Only the members the core calls: type, instance and factory registration, singletons,
// constructor injection with named parameter overloads, ResolveAll and CanResolve.
// The enums UnregisteredResolutionActions and NamedResolutionFailureActions live beside the
// core's sources in LormeBex.Core/src/TinyIoC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Constructor arguments by parameter name.
    /// </summary>
    public sealed class NamedParameterOverloads : Dictionary<string, object>
    {
    }

    public sealed class ResolveOptions
    {
        public UnregisteredResolutionActions UnregisteredResolutionAction { get; set; } = UnregisteredResolutionActions.AttemptResolve;

        /// <summary>
        /// This stub stores NamedResolutionFailureAction but never reads it and has no named
        /// registrations. TinyIoC consults it when a resolve by name finds no registration.
        /// </summary>
        public NamedResolutionFailureActions NamedResolutionFailureAction { get; set; } = NamedResolutionFailureActions.Fail;

        /// <summary>
        /// Unregistered concrete types are constructed.
        /// </summary>
        internal static ResolveOptions Default { get; } = new ResolveOptions();

        /// <summary>
        /// Only registered types resolve, here and for the constructor parameters they need.
        /// </summary>
        public static ResolveOptions FailUnregisteredAndNameNotFound { get; } = new ResolveOptions
        {
            UnregisteredResolutionAction = UnregisteredResolutionActions.Fail,
            NamedResolutionFailureAction = NamedResolutionFailureActions.Fail
        };
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type)
            : base("Unable to resolve type: " + type.FullName)
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }

    /// <summary>
    /// Returned by Register; AsSingleton makes the registration hand out one shared object.
    /// </summary>
    public sealed class RegisterOptions
    {
        private readonly TinyIoCContainer.Registration _registration;

        internal RegisterOptions(TinyIoCContainer.Registration registration)
        {
            _registration = registration;
        }

        public RegisterOptions AsSingleton()
        {
            _registration.Singleton = true;
            return this;
        }
    }

    public sealed class TinyIoCContainer
    {
        internal sealed class Registration
        {
            public Func<TinyIoCContainer, NamedParameterOverloads, ResolveOptions, object> Create;
            public bool Singleton;
            public object Instance;
            public readonly object InstanceLock = new object();
        }

        private static readonly Lazy<TinyIoCContainer> LazyCurrent = new Lazy<TinyIoCContainer>(() => new TinyIoCContainer());

        public static TinyIoCContainer Current => LazyCurrent.Value;

        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        // Registering a type again replaces what was registered for it before.
        private RegisterOptions Add(Type registerType, Registration registration)
        {
            lock (_registrations)
            {
                _registrations[registerType] = registration;
            }

            return new RegisterOptions(registration);
        }

        private Registration Find(Type type)
        {
            lock (_registrations)
            {
                return _registrations.TryGetValue(type, out var registration) ? registration : null;
            }
        }

        public RegisterOptions Register<T>(T instance) where T : class
        {
            return Add(typeof(T), new Registration { Singleton = true, Instance = instance });
        }

        public RegisterOptions Register<T, TImpl>() where T : class where TImpl : class, T
        {
            return Register(typeof(T), typeof(TImpl));
        }

        public RegisterOptions Register(Type registerType)
        {
            return Register(registerType, registerType);
        }

        /// <summary>
        /// Without AsSingleton, this stub builds a new object on each resolve, even for an
        /// interface. TinyIoC by default makes a registration for an interface or abstract type a
        /// singleton.
        /// </summary>
        public RegisterOptions Register(Type registerType, Type implementationType)
        {
            return Add(registerType, new Registration
            {
                Create = (container, parameters, options) => container.Construct(implementationType, parameters, options)
            });
        }

        /// <summary>
        /// In this stub, AsSingleton on a factory registration makes it shared. TinyIoC instead
        /// throws a registration exception when a delegate factory is turned into a singleton.
        /// </summary>
        public RegisterOptions Register<T>(Func<TinyIoCContainer, NamedParameterOverloads, T> factory) where T : class
        {
            return Add(typeof(T), new Registration
            {
                Create = (container, parameters, options) => factory(container, parameters)
            });
        }

        public T Resolve<T>(ResolveOptions options) where T : class
        {
            return (T)Resolve(typeof(T), new NamedParameterOverloads(), options);
        }

        public T Resolve<T>(NamedParameterOverloads parameters, ResolveOptions options) where T : class
        {
            return (T)Resolve(typeof(T), parameters, options);
        }

        public object Resolve(Type type, ResolveOptions options)
        {
            return Resolve(type, new NamedParameterOverloads(), options);
        }

        public IEnumerable<T> ResolveAll<T>() where T : class
        {
            return ResolveAll(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Every object registered for the type: there is one registration per type, so this
        /// gives one object when the type is registered and none otherwise.
        /// </summary>
        public IEnumerable<object> ResolveAll(Type type)
        {
            var registration = Find(type);
            if (registration == null)
            {
                return Enumerable.Empty<object>();
            }

            return new[] { Get(type, registration, new NamedParameterOverloads(), ResolveOptions.Default) };
        }

        public bool CanResolve<T>() where T : class
        {
            return CanResolve(typeof(T));
        }

        public bool CanResolve(Type type)
        {
            return CanResolve(type, new NamedParameterOverloads(), ResolveOptions.Default, new HashSet<Type>());
        }

        private object Resolve(Type type, NamedParameterOverloads parameters, ResolveOptions options)
        {
            parameters = parameters ?? new NamedParameterOverloads();
            options = options ?? ResolveOptions.Default;

            var registration = Find(type);
            if (registration != null)
            {
                return Get(type, registration, parameters, options);
            }

            // Only AttemptResolve builds an unregistered type; Fail and GenericsOnly (there are no
            // open generic registrations here) throw.
            if (options.UnregisteredResolutionAction != UnregisteredResolutionActions.AttemptResolve || !IsConstructible(type))
            {
                throw new TinyIoCResolutionException(type);
            }

            return Construct(type, parameters, options);
        }

        private object Get(Type type, Registration registration, NamedParameterOverloads parameters, ResolveOptions options)
        {
            if (!registration.Singleton)
            {
                return Create(type, registration, parameters, options);
            }

            // A singleton is made on its first resolve; the lock keeps concurrent first resolves
            // from making two.
            lock (registration.InstanceLock)
            {
                if (registration.Instance == null)
                {
                    registration.Instance = Create(type, registration, parameters, options);
                }

                return registration.Instance;
            }
        }

        private object Create(Type type, Registration registration, NamedParameterOverloads parameters, ResolveOptions options)
        {
            try
            {
                return registration.Create(this, parameters, options);
            }
            catch (TinyIoCResolutionException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TinyIoCResolutionException(type, ex);
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be supplied: by name
        /// from the overloads, else resolved from the container.
        /// </summary>
        private object Construct(Type type, NamedParameterOverloads parameters, ResolveOptions options)
        {
            var constructor = FindConstructor(type, parameters, options, new HashSet<Type>());
            if (constructor == null)
            {
                throw new TinyIoCResolutionException(type);
            }

            var arguments = constructor.GetParameters()
                .Select(p => parameters.TryGetValue(p.Name, out var value)
                    ? value
                    : Resolve(p.ParameterType, new NamedParameterOverloads(), options))
                .ToArray();

            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                throw new TinyIoCResolutionException(type, ex.InnerException ?? ex);
            }
        }

        private ConstructorInfo FindConstructor(Type type, NamedParameterOverloads parameters, ResolveOptions options, HashSet<Type> visiting)
        {
            if (!visiting.Add(type))
            {
                return null;
            }

            try
            {
                return type.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(p =>
                        parameters.TryGetValue(p.Name, out var value)
                            ? value == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(value)
                            : CanResolve(p.ParameterType, new NamedParameterOverloads(), options, visiting)));
            }
            finally
            {
                visiting.Remove(type);
            }
        }

        private bool CanResolve(Type type, NamedParameterOverloads parameters, ResolveOptions options, HashSet<Type> visiting)
        {
            if (Find(type) != null)
            {
                return true;
            }

            return options.UnregisteredResolutionAction == UnregisteredResolutionActions.AttemptResolve
                && IsConstructible(type)
                && FindConstructor(type, parameters, options, visiting) != null;
        }

        private static bool IsConstructible(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
        }

    }
}
