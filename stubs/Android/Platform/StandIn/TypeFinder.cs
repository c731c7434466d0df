// Stand-in plumbing for Android's class loading: finds the .NET type for a Java class name used in
// layout, menu and navigation XML (framework short names, AndroidX/Material names, [Register] names,
// or .NET full names).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace StandIn
{
    internal static class TypeFinder
    {
        static readonly object Gate = new object();
        static readonly Dictionary<string, Type> Cache = new Dictionary<string, Type>();
        static Dictionary<string, Type> registered;
        static Dictionary<string, Type> byLowerName;
        static int scannedAssemblies;

        static readonly string[] ShortNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };

        /// <summary>The type for a layout tag or class name, or null.</summary>
        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            lock (Gate)
            {
                if (Cache.TryGetValue(name, out var cached))
                {
                    return cached;
                }

                var type = Lookup(name);
                if (type == null && Rescan())
                {
                    type = Lookup(name);
                }

                if (type != null)
                {
                    Cache[name] = type;
                }

                return type;
            }
        }

        static Type Lookup(string name)
        {
            EnsureIndex();
            var own = typeof(TypeFinder).Assembly;
            if (name.IndexOf('.') < 0)
            {
                foreach (var ns in ShortNamespaces)
                {
                    var t = own.GetType(ns + "." + name, false);
                    if (t != null)
                    {
                        return t;
                    }
                }

                return null;
            }

            if (registered.TryGetValue(name, out var reg))
            {
                return reg;
            }

            var lower = name.Replace('$', '.').ToLowerInvariant();
            if (byLowerName.TryGetValue(lower, out var exact) && exact.FullName.Replace('+', '.') == name.Replace('$', '.'))
            {
                return exact;
            }

            // Java class names are case-sensitive, but here a name that differs from a .NET full
            // name only in letter case still finds that type.
            if (byLowerName.TryGetValue(lower, out var folded))
            {
                return folded;
            }

            // A Java class loader would not find the class under a different package. Here, a name
            // starting with "com." also matches a .NET full name that lacks that prefix.
            if (lower.StartsWith("com.", StringComparison.Ordinal) && byLowerName.TryGetValue(lower.Substring(4), out var withoutCom))
            {
                return withoutCom;
            }

            return null;
        }

        static IEnumerable<Assembly> Candidates()
        {
            var own = typeof(TypeFinder).Assembly;
            var ownName = own.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic
                && (a == own || a.GetReferencedAssemblies().Any(r => r.Name == ownName)));
        }

        static void EnsureIndex()
        {
            if (registered == null)
            {
                Rescan();
            }
        }

        static bool Rescan()
        {
            var assemblies = Candidates().ToList();
            if (registered != null && assemblies.Count == scannedAssemblies)
            {
                return false;
            }

            scannedAssemblies = assemblies.Count;
            registered = new Dictionary<string, Type>();
            byLowerName = new Dictionary<string, Type>();
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                {
                    if (type.FullName == null || type.IsGenericTypeDefinition)
                    {
                        continue;
                    }

                    var register = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false);
                    if (register != null && !string.IsNullOrEmpty(register.Name))
                    {
                        registered[register.Name.Replace('/', '.')] = type;
                    }

                    var key = type.FullName.Replace('+', '.').ToLowerInvariant();
                    if (!byLowerName.ContainsKey(key))
                    {
                        byLowerName[key] = type;
                    }
                }
            }

            return true;
        }
    }
}
