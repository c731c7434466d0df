// Stands in for java.lang.Class and java.lang.reflect.Method: a Java class name maps to the stand-in's
// .NET type, and its methods go by their Java names (lowerCamelCase).
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        readonly System.Type type;

        Class(System.Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gives the .NET full type name, not the Java class name that java.lang.Class.getName
        /// returns.
        /// </summary>
        public string Name => type.FullName;

        public string SimpleName => type.Name;

        public static Class ForName(string className)
        {
            var type = StandIn.TypeFinder.Find(className);
            if (type == null)
            {
                throw new ClassNotFoundException(className);
            }

            return new Class(type);
        }

        public static Class FromType(System.Type type) => new Class(type);

        /// <summary>The public methods the class itself declares.</summary>
        public Reflect.Method[] GetDeclaredMethods() => type
            .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .Where(m => !m.IsSpecialName)
            .Select(m => new Reflect.Method(m))
            .ToArray();

        public Reflect.Method[] GetMethods() => type
            .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => !m.IsSpecialName)
            .Select(m => new Reflect.Method(m))
            .ToArray();
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly System.Reflection.MethodInfo method;

        internal Method(System.Reflection.MethodInfo method)
        {
            this.method = method;
        }

        /// <summary>The Java name: the .NET name with a lower-case first letter.</summary>
        public string Name => char.ToLowerInvariant(method.Name[0]) + method.Name.Substring(1);

        /// <summary>
        /// Unwraps TargetInvocationException and rethrows the called method's own exception,
        /// whereas java.lang.reflect.Method.invoke wraps it in InvocationTargetException.
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            try
            {
                return method.Invoke(obj, args) as Java.Lang.Object;
            }
            catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
