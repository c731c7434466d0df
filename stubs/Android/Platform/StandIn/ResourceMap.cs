// Stand-in plumbing for Android's resource table: maps the app's generated global `Resource` class
// (found by reflection) between ids and names, and finds the resource files copied to the output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace StandIn
{
    internal static class ResourceMap
    {
        static readonly object Gate = new object();
        static readonly Dictionary<int, (string Kind, string Name)> ById = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string Kind, string Name), int> ByName = new Dictionary<(string, string), int>();
        static Type resourceType;
        static int nextSynthetic = 0x7f990000;
        static Dictionary<string, int> colors;

        // XML prefix (as in @layout/x) -> nested class of the generated Resource class.
        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            ["id"] = "Id",
            ["layout"] = "Layout",
            ["drawable"] = "Drawable",
            ["mipmap"] = "Mipmap",
            ["color"] = "Color",
            ["style"] = "Style",
            ["attr"] = "Attribute",
            ["dimen"] = "Dimension",
            ["menu"] = "Menu",
            ["xml"] = "Xml",
            ["anim"] = "Animation",
            ["animator"] = "Animator",
            ["string"] = "String",
            ["font"] = "Font",
            ["raw"] = "Raw",
            ["navigation"] = "Navigation",
            ["array"] = "Array",
            ["bool"] = "Boolean",
            ["integer"] = "Integer",
        };

        /// <summary>The folder holding Resources/ and Assets/ (the running program's folder).</summary>
        internal static string BaseDirectory { get; set; } = AppContext.BaseDirectory;

        /// <summary>Set explicitly, or found as the global type "Resource" in a loaded assembly.</summary>
        internal static Type ResourceType
        {
            get
            {
                lock (Gate)
                {
                    EnsureLoaded();
                    return resourceType;
                }
            }
            set
            {
                lock (Gate)
                {
                    resourceType = null;
                    ById.Clear();
                    ByName.Clear();
                    Load(value);
                }
            }
        }

        static void EnsureLoaded()
        {
            if (resourceType != null)
            {
                return;
            }

            var found = FindResourceType();
            if (found != null)
            {
                Load(found);
            }
        }

        static Type FindResourceType()
        {
            var entry = Assembly.GetEntryAssembly();
            var candidates = new List<Assembly>();
            if (entry != null)
            {
                candidates.Add(entry);
            }

            candidates.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != entry && !a.IsDynamic));
            foreach (var assembly in candidates)
            {
                Type type;
                try
                {
                    type = assembly.GetType("Resource", false);
                }
                catch (Exception)
                {
                    continue;
                }

                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        static void Load(Type type)
        {
            resourceType = type;
            if (type == null)
            {
                return;
            }

            foreach (var nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }

                    var id = (int)field.GetValue(null);
                    var key = (nested.Name, field.Name);
                    ByName[key] = id;
                    if (!ById.ContainsKey(id) || nested.Name != "Styleable")
                    {
                        ById[id] = key;
                    }
                }
            }
        }

        /// <summary>The id for a kind (nested class name, e.g. "Id", "Layout") and name; 0 when unknown.</summary>
        internal static int GetId(string kind, string name)
        {
            lock (Gate)
            {
                EnsureLoaded();
                return ByName.TryGetValue((kind, name.Replace('.', '_')), out var id) ? id : 0;
            }
        }

        /// <summary>Like GetId, but gives an id of its own to a name the Resource class lacks (e.g. @+id/x).</summary>
        internal static int GetOrAddId(string kind, string name)
        {
            lock (Gate)
            {
                EnsureLoaded();
                var key = (kind, name.Replace('.', '_'));
                if (ByName.TryGetValue(key, out var id))
                {
                    return id;
                }

                id = nextSynthetic++;
                ByName[key] = id;
                ById[id] = key;
                return id;
            }
        }

        internal static bool TryGetName(int id, out string kind, out string name)
        {
            lock (Gate)
            {
                EnsureLoaded();
                if (ById.TryGetValue(id, out var entry))
                {
                    kind = entry.Kind;
                    name = entry.Name;
                    return true;
                }

                kind = null;
                name = null;
                return false;
            }
        }

        /// <summary>The resource's name (without kind), or null.</summary>
        internal static string GetName(int id) => TryGetName(id, out _, out var name) ? name : null;

        /// <summary>Resolves a reference such as "@+id/x", "@layout/y", "@android:id/z" to an id (0 when it is no reference).</summary>
        internal static int Resolve(string reference)
        {
            // A "?" reference is turned into an id the same way as an "@" reference here, whereas
            // Android resolves a theme attribute reference through the current theme.
            if (string.IsNullOrEmpty(reference) || (reference[0] != '@' && reference[0] != '?'))
            {
                return 0;
            }

            var text = reference.Substring(1);
            var plus = text.StartsWith("+", StringComparison.Ordinal);
            if (plus)
            {
                text = text.Substring(1);
            }

            var isFramework = text.StartsWith("android:", StringComparison.Ordinal);
            if (isFramework)
            {
                text = text.Substring("android:".Length);
            }

            var slash = text.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }

            var prefix = text.Substring(0, slash);
            var name = text.Substring(slash + 1);
            if (!Kinds.TryGetValue(prefix, out var kind))
            {
                kind = prefix;
            }

            if (isFramework)
            {
                // An android: reference gets an id made up by this map, not the fixed value from
                // Android's own android.R class, so it never comes back as 0.
                return GetOrAddId("android:" + kind, name);
            }

            return kind == "Id" || plus ? GetOrAddId(kind, name) : GetId(kind, name);
        }

        /// <summary>The file of an XML resource (layout, menu, xml...) under &lt;base&gt;/Resources, or null.</summary>
        internal static string FindFile(int id, string expectedFolder)
        {
            if (!TryGetName(id, out var kind, out var name))
            {
                return null;
            }

            var folder = Kinds.FirstOrDefault(k => k.Value == kind).Key ?? expectedFolder;
            return FindFile(folder, name);
        }

        internal static string FindFile(string folder, string name)
        {
            var resources = Path.Combine(BaseDirectory, "Resources");
            if (!Directory.Exists(resources))
            {
                return null;
            }

            var direct = Path.Combine(resources, folder, name + ".xml");
            if (File.Exists(direct))
            {
                return direct;
            }

            // aapt folds case and dots; qualified folders (layout-v21...) are tried too.
            foreach (var dir in Directory.GetDirectories(resources))
            {
                var dirName = Path.GetFileName(dir);
                if (!dirName.Equals(folder, StringComparison.OrdinalIgnoreCase) && !dirName.StartsWith(folder + "-", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                foreach (var file in Directory.GetFiles(dir, "*.xml"))
                {
                    if (Path.GetFileNameWithoutExtension(file).Replace('.', '_').Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }

            return null;
        }

        /// <summary>A color resource's ARGB value from Resources/values/*.xml, 0 when unknown.</summary>
        internal static int GetColor(int id)
        {
            var name = TryGetName(id, out var kind, out var n) && kind == "Color" ? n : null;
            if (name == null)
            {
                return 0;
            }

            lock (Gate)
            {
                if (colors == null)
                {
                    colors = LoadColors();
                }

                // An unknown color gives 0 here, whereas Android's Resources.GetColor throws
                // Resources.NotFoundException.
                return colors.TryGetValue(name, out var value) ? value : 0;
            }
        }

        static Dictionary<string, int> LoadColors()
        {
            var raw = new Dictionary<string, string>();
            var values = Path.Combine(BaseDirectory, "Resources", "values");
            if (Directory.Exists(values))
            {
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                {
                    try
                    {
                        foreach (var element in XDocument.Load(file).Root.Elements("color"))
                        {
                            var name = (string)element.Attribute("name");
                            if (name != null)
                            {
                                raw[name.Replace('.', '_')] = element.Value.Trim();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            var result = new Dictionary<string, int>();
            foreach (var pair in raw)
            {
                var value = pair.Value;
                for (var i = 0; i < 10 && value.StartsWith("@color/", StringComparison.Ordinal); i++)
                {
                    raw.TryGetValue(value.Substring("@color/".Length), out value);
                    value = value ?? "";
                }

                result[pair.Key] = ParseColor(value);
            }

            return result;
        }

        /// <summary>Parses #RGB, #ARGB, #RRGGBB, #AARRGGBB (else 0).</summary>
        internal static int ParseColor(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '#')
            {
                return 0;
            }

            var hex = value.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }

            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var parsed))
            {
                return 0;
            }

            if (hex.Length == 6)
            {
                parsed |= 0xff000000;
            }

            return unchecked((int)parsed);
        }
    }
}
