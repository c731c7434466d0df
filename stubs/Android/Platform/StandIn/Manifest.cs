// Stand-in plumbing for the app's manifest: the package name, read from the AndroidManifest.xml copied
// to the output folder (Properties/AndroidManifest.xml or AndroidManifest.xml).
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace StandIn
{
    internal static class Manifest
    {
        static string packageName;

        internal static string PackageName => packageName ?? (packageName = ReadPackageName());

        static string ReadPackageName()
        {
            foreach (var path in new[] { Path.Combine(ResourceMap.BaseDirectory, "Properties", "AndroidManifest.xml"), Path.Combine(ResourceMap.BaseDirectory, "AndroidManifest.xml") })
            {
                try
                {
                    if (File.Exists(path))
                    {
                        var name = (string)XDocument.Load(path).Root.Attribute("package");
                        if (!string.IsNullOrEmpty(name))
                        {
                            return name;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Unlike on Android, a missing or unreadable manifest here gives the entry assembly's
            // name, else "app".
            return Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
        }
    }
}
