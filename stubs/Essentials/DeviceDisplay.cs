// Stand-in for Xamarin.Essentials' DeviceDisplay: the screen of a portrait phone, 1080 x 2340
// pixels.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Portrait,
        Landscape
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Orientation = orientation;
        }

        /// <summary>
        /// In pixels, across the screen as it is held.
        /// </summary>
        public double Width { get; }

        public double Height { get; }

        public DisplayOrientation Orientation { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, DisplayOrientation.Portrait);
    }
}
