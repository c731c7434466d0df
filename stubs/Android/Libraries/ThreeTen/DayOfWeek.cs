// Stands in for ThreeTen Backport's org.threeten.bp.DayOfWeek (Xamarin binding Org.Threeten.BP.DayOfWeek): Monday to Sunday.
using System;
using System.Globalization;
using Org.Threeten.BP.Format;

namespace Org.Threeten.BP
{
    public sealed class DayOfWeek : Java.Lang.Object
    {
        static readonly DayOfWeek[] All = new DayOfWeek[7];

        public static readonly DayOfWeek Monday = new DayOfWeek(1, "MONDAY", System.DayOfWeek.Monday);
        public static readonly DayOfWeek Tuesday = new DayOfWeek(2, "TUESDAY", System.DayOfWeek.Tuesday);
        public static readonly DayOfWeek Wednesday = new DayOfWeek(3, "WEDNESDAY", System.DayOfWeek.Wednesday);
        public static readonly DayOfWeek Thursday = new DayOfWeek(4, "THURSDAY", System.DayOfWeek.Thursday);
        public static readonly DayOfWeek Friday = new DayOfWeek(5, "FRIDAY", System.DayOfWeek.Friday);
        public static readonly DayOfWeek Saturday = new DayOfWeek(6, "SATURDAY", System.DayOfWeek.Saturday);
        public static readonly DayOfWeek Sunday = new DayOfWeek(7, "SUNDAY", System.DayOfWeek.Sunday);

        readonly string name;
        readonly System.DayOfWeek system;

        DayOfWeek(int value, string name, System.DayOfWeek system)
        {
            Value = value;
            this.name = name;
            this.system = system;
            All[value - 1] = this;
        }

        /// <summary>1 for Monday to 7 for Sunday (ISO-8601).</summary>
        public int Value { get; }

        /// <summary>The seven days, Monday first.</summary>
        public static DayOfWeek[] Values() => (DayOfWeek[])All.Clone();

        internal static DayOfWeek From(System.DayOfWeek day) => All[((int)day + 6) % 7];

        /// <summary>The day's name in the locale's language: Full "Monday", Short "Mon", Narrow "M".</summary>
        public string GetDisplayName(TextStyle style, Java.Util.Locale locale)
        {
            CultureInfo culture;
            try
            {
                // A null locale falls back to the current culture in this stub, unlike ThreeTen,
                // which throws a NullPointerException.
                culture = locale == null || string.IsNullOrEmpty(locale.Language) ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(locale.ToLanguageTag());
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }

            var format = culture.DateTimeFormat;
            switch (style)
            {
                case TextStyle.Full:
                case TextStyle.FullStandalone:
                    return format.GetDayName(system);
                case TextStyle.Short:
                case TextStyle.ShortStandalone:
                    return format.GetAbbreviatedDayName(system);
                default:
                    var full = format.GetDayName(system);
                    return full.Length == 0 ? full : full.Substring(0, 1).ToUpper(culture);
            }
        }

        public override string ToString() => name;
    }
}
