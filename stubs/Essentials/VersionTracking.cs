// Stand-in for Xamarin.Essentials' VersionTracking: the builds seen so far are kept in their own
// file in the app's data folder (versiontracking.json; Preferences.Clear leaves it alone), so a
// later start of the same build is not a first launch. Version and build come from the entry
// assembly's version: major.minor.build is the version, the revision the build.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string BuildsKey = "builds";

        private static readonly KeyValueFile Store = new KeyValueFile("versiontracking.json");

        // Whether this process's first Track for a data folder found the current build new there.
        private static readonly Dictionary<string, bool> FirstLaunchByFolder = new Dictionary<string, bool>();

        private static Version AppVersion =>
            (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        public static string CurrentVersion
        {
            get
            {
                var version = AppVersion;
                return new Version(version.Major, version.Minor, Math.Max(version.Build, 0)).ToString();
            }
        }

        public static string CurrentBuild => Math.Max(AppVersion.Revision, 0).ToString();

        public static bool IsFirstLaunchForCurrentBuild
        {
            get
            {
                Track();
                lock (FirstLaunchByFolder)
                {
                    return FirstLaunchByFolder[FileSystem.AppDataDirectory];
                }
            }
        }

        /// <summary>
        /// Records the current build as launched; only the first call of the process (per data
        /// folder) decides whether this is the build's first launch.
        /// </summary>
        public static void Track()
        {
            lock (FirstLaunchByFolder)
            {
                var folder = FileSystem.AppDataDirectory;
                if (FirstLaunchByFolder.ContainsKey(folder))
                {
                    return;
                }

                var build = CurrentVersion + "." + CurrentBuild;
                var builds = (Store.Get(BuildsKey) ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
                FirstLaunchByFolder[folder] = !builds.Contains(build);
                if (!builds.Contains(build))
                {
                    builds.Add(build);
                    Store.Set(BuildsKey, string.Join("|", builds));
                }
            }
        }
    }
}
