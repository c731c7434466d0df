// Stands in for android.util: display metrics, typed values and the log.
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public int DensityDpi { get; set; }

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }
    }

    public class TypedValue : Java.Lang.Object
    {
        public const int ComplexUnitDip = 1;
        public const int ComplexUnitPx = 0;
        public const int ComplexUnitSp = 2;

        public int ResourceId { get; set; }

        public int Data { get; set; }

        public string String { get; set; }

        public static float ApplyDimension(int unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitDip: return value * metrics.Density;
                case ComplexUnitSp: return value * metrics.ScaledDensity;
                // Other units come back unchanged; Android also converts points, inches and
                // millimetres.
                default: return value;
            }
        }
    }

    public static class Log
    {
        /// <summary>
        /// Each method returns 0, where Android returns the bytes written.
        /// </summary>
        public static int Debug(string tag, string msg)
        {
            Serilog.Log.Debug("{Tag}: {Message}", tag, msg);
            return 0;
        }

        public static int Info(string tag, string msg)
        {
            Serilog.Log.Information("{Tag}: {Message}", tag, msg);
            return 0;
        }

        public static int Warn(string tag, string msg)
        {
            Serilog.Log.Warning("{Tag}: {Message}", tag, msg);
            return 0;
        }

        public static int Error(string tag, string msg)
        {
            Serilog.Log.Error("{Tag}: {Message}", tag, msg);
            return 0;
        }
    }
}
