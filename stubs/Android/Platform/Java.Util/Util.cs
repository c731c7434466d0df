// Stands in for java.util: Locale (from the machine's current culture) and BitSet.
using System.Collections;
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly string language;
        readonly string country;

        public Locale(string language) : this(language, "")
        {
        }

        public Locale(string language, string country)
        {
            this.language = (language ?? "").ToLowerInvariant();
            this.country = (country ?? "").ToUpperInvariant();
        }

        /// <summary>The machine's current UI culture (en_US when it has none).</summary>
        public static Locale Default
        {
            get
            {
                var name = CultureInfo.CurrentUICulture.Name;
                if (string.IsNullOrEmpty(name))
                {
                    return new Locale("en", "US");
                }

                var parts = name.Split('-');
                return new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1] : "");
            }
        }

        public static Locale English => new Locale("en");

        public static Locale German => new Locale("de");

        public string Language => language;

        public string Country => country;

        public string ToLanguageTag() => country.Length == 0 ? language : language + "-" + country;

        public override string ToString() => country.Length == 0 ? language : language + "_" + country;
    }

    public class BitSet : Java.Lang.Object
    {
        readonly BitArray bits;

        public BitSet(int nbits)
        {
            bits = new BitArray(nbits);
        }

        /// <summary>
        /// A negative index makes BitArray throw ArgumentOutOfRangeException, where
        /// java.util.BitSet throws IndexOutOfBoundsException; an index past the end gives false in
        /// both.
        /// </summary>
        public bool Get(int index) => index < bits.Length && bits[index];

        public void Set(int index)
        {
            if (index >= bits.Length)
            {
                bits.Length = index + 1;
            }

            bits[index] = true;
        }

        public void Set(int index, bool value)
        {
            if (index >= bits.Length)
            {
                bits.Length = index + 1;
            }

            bits[index] = value;
        }

        public void Clear(int index)
        {
            if (index < bits.Length)
            {
                bits[index] = false;
            }
        }
    }
}
