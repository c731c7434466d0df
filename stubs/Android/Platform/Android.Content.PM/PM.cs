// Stands in for android.content.pm: application info, permission results and the manifest enums.
using System;

namespace Android.Content.PM
{
    public class ApplicationInfo : Java.Lang.Object
    {
        internal static readonly ApplicationInfo Shared = new ApplicationInfo();

        /// <summary>
        /// A fixed uid; Android assigns each installed app its own.
        /// </summary>
        public int Uid { get; set; } = 10123;

        public string PackageName => StandIn.Manifest.PackageName;
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }
}
