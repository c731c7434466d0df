// Stands in for android.content.res.AssetManager: files under the app's Assets folder copied to the output.
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Shared = new AssetManager();

        /// <summary>
        /// Missing assets throw System.IO.FileNotFoundException here, not
        /// Java.IO.FileNotFoundException as on Android.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(System.IO.Path.Combine(StandIn.ResourceMap.BaseDirectory, "Assets", fileName));

        public string[] List(string path)
        {
            var folder = System.IO.Path.Combine(StandIn.ResourceMap.BaseDirectory, "Assets", path ?? "");
            return Directory.Exists(folder)
                ? Directory.GetFileSystemEntries(folder).Select(System.IO.Path.GetFileName).ToArray()
                : new string[0];
        }
    }
}
