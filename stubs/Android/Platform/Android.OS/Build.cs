// Stands in for android.os.Build: the stand-in phone runs Android 13 (API 33).
namespace Android.OS
{
    public static class Build
    {
        /// <summary>
        /// Fixed names, where Android reports the running device's maker and model.
        /// </summary>
        public static string Manufacturer => "StandIn";

        public static string Model => "StandIn Phone";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;

            public static string Release => "13";
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33,
    }
}
