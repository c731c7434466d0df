// Stands in for Android.Graphics.Color: an ARGB color value.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = unchecked((int)((uint)(a & 0xff) << 24 | (uint)(r & 0xff) << 16 | (uint)(g & 0xff) << 8 | (uint)(b & 0xff)));
        }

        public byte A => (byte)((argb >> 24) & 0xff);

        public byte R => (byte)((argb >> 16) & 0xff);

        public byte G => (byte)((argb >> 8) & 0xff);

        public byte B => (byte)(argb & 0xff);

        public int ToArgb() => argb;

        public static Color Transparent => new Color(0);

        public static Color White => new Color(unchecked((int)0xffffffff));

        public static Color Black => new Color(unchecked((int)0xff000000));

        public static Color Red => new Color(unchecked((int)0xffff0000));

        public static Color Green => new Color(unchecked((int)0xff00ff00));

        public static Color Blue => new Color(unchecked((int)0xff0000ff));

        public static Color Gray => new Color(unchecked((int)0xff888888));

        public static Color LightGray => new Color(unchecked((int)0xffcccccc));

        public static Color DarkGray => new Color(unchecked((int)0xff444444));

        /// <summary>Parses #RRGGBB or #AARRGGBB (and a few names); throws on anything else, like Android.</summary>
        public static Color ParseColor(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString) && colorString[0] == '#' && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                if (colorString.Length == 7)
                {
                    value |= 0xff000000;
                }

                return new Color(unchecked((int)value));
            }

            // Only these names are known, so cyan, magenta, yellow and the light and dark grays,
            // which Android accepts, throw here.
            switch (colorString?.ToLowerInvariant())
            {
                case "white": return White;
                case "black": return Black;
                case "red": return Red;
                case "green": return Green;
                case "blue": return Blue;
                case "gray":
                case "grey": return Gray;
                case "transparent": return Transparent;
            }

            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static int Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha).argb;

        public static int Rgb(int red, int green, int blue) => new Color(red, green, blue).argb;

        public static implicit operator int(Color color) => color.argb;

        public bool Equals(Color other) => other.argb == argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => argb;

        public static bool operator ==(Color left, Color right) => left.argb == right.argb;

        public static bool operator !=(Color left, Color right) => left.argb != right.argb;

        public override string ToString() => "#" + unchecked((uint)argb).ToString("X8", CultureInfo.InvariantCulture);
    }
}
