// Stands in for ThreeTen Backport's org.threeten.bp.Month (Xamarin binding Org.Threeten.BP.Month): the twelve months.
using System;
using System.Globalization;

namespace Org.Threeten.BP
{
    public sealed class Month : Java.Lang.Object
    {
        static readonly Month[] All = new Month[12];

        public static readonly Month January = new Month(1, "JANUARY");
        public static readonly Month February = new Month(2, "FEBRUARY");
        public static readonly Month March = new Month(3, "MARCH");
        public static readonly Month April = new Month(4, "APRIL");
        public static readonly Month May = new Month(5, "MAY");
        public static readonly Month June = new Month(6, "JUNE");
        public static readonly Month July = new Month(7, "JULY");
        public static readonly Month August = new Month(8, "AUGUST");
        public static readonly Month September = new Month(9, "SEPTEMBER");
        public static readonly Month October = new Month(10, "OCTOBER");
        public static readonly Month November = new Month(11, "NOVEMBER");
        public static readonly Month December = new Month(12, "DECEMBER");

        readonly string name;

        Month(int value, string name)
        {
            Value = value;
            this.name = name;
            All[value - 1] = this;
        }

        /// <summary>1 for January to 12 for December.</summary>
        public int Value { get; }

        public static Month Of(int month)
        {
            // ThreeTen throws DateTimeException for a month outside 1 to 12; this stub throws
            // ArgumentOutOfRangeException.
            if (month < 1 || month > 12)
            {
                throw new ArgumentOutOfRangeException(nameof(month), month, "A month is 1 to 12.");
            }

            return All[month - 1];
        }

        public override string ToString() => name;
    }
}
