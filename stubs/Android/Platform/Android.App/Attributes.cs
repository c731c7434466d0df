// Stands in for the manifest attributes of .NET for Android ([Activity], [Application], [Service],
// [IntentFilter]); the stand-in phone reads MainLauncher and the intent filter actions.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }

        public string Label { get; set; }

        public string Theme { get; set; }

        public string Icon { get; set; }

        public string Name { get; set; }

        public bool Exported { get; set; }

        public bool NoHistory { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool AllowBackup { get; set; }

        public bool LargeHeap { get; set; }

        public bool SupportsRtl { get; set; }

        public bool HardwareAccelerated { get; set; }

        public bool UsesCleartextTraffic { get; set; }

        public string NetworkSecurityConfig { get; set; }

        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }

        public bool Enabled { get; set; } = true;

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataScheme { get; set; }

        public string DataHost { get; set; }

        public string DataPath { get; set; }

        public string DataPathPrefix { get; set; }

        public string Label { get; set; }

        public int Priority { get; set; }
    }
}
