// Stand-in for Xamarin.Essentials' FileSystem: the app's data folder on this machine.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// The folder named by the environment setting LORMEBEX_DATA_DIR, else
        /// &lt;LocalApplicationData&gt;/com.lorvebex.dradedor; made when it does not exist yet.
        /// Read on each access, so a changed setting takes effect at once.
        /// </summary>
        public static string AppDataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("LORMEBEX_DATA_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "com.lorvebex.dradedor");
                }

                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
