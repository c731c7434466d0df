// Stands in for ThreeTen Backport's org.threeten.bp.YearMonth (Xamarin binding Org.Threeten.BP.YearMonth): a month of a year.
using System;
using System.Globalization;

namespace Org.Threeten.BP
{
    public sealed class YearMonth : Java.Lang.Object
    {
        YearMonth(int year, int month)
        {
            // Out-of-range months throw ArgumentOutOfRangeException here, and DateTimeException in
            // ThreeTen.
            if (month < 1 || month > 12)
            {
                throw new ArgumentOutOfRangeException(nameof(month), month, "A month is 1 to 12.");
            }

            Year = year;
            MonthValue = month;
        }

        /// <summary>The current month in the machine's time zone.</summary>
        public static YearMonth Now()
        {
            var today = DateTime.Now;
            return new YearMonth(today.Year, today.Month);
        }

        public static YearMonth Of(int year, Month month) => new YearMonth(year, (month ?? throw new ArgumentNullException(nameof(month))).Value);

        public int Year { get; }

        public int MonthValue { get; }

        public Month Month => Month.Of(MonthValue);

        /// <summary>
        /// DateTime.DaysInMonth throws for years outside 1 to 9999, which ThreeTen's YearMonth
        /// accepts.
        /// </summary>
        public int LengthOfMonth() => DateTime.DaysInMonth(Year, MonthValue);

        public LocalDate AtDay(int dayOfMonth) => LocalDate.Of(Year, MonthValue, dayOfMonth);

        public LocalDate AtEndOfMonth() => LocalDate.Of(Year, MonthValue, LengthOfMonth());

        public YearMonth PlusMonths(long months)
        {
            var index = checked(Year * 12L + (MonthValue - 1) + months);
            return new YearMonth(checked((int)Math.Floor(index / 12.0)), (int)(((index % 12) + 12) % 12) + 1);
        }

        public YearMonth MinusMonths(long months) => PlusMonths(-months);

        public bool IsBefore(YearMonth other) => CompareTo(other) < 0;

        public bool IsAfter(YearMonth other) => CompareTo(other) > 0;

        int CompareTo(YearMonth other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return Year != other.Year ? Year.CompareTo(other.Year) : MonthValue.CompareTo(other.MonthValue);
        }

        public override bool Equals(object obj) => obj is YearMonth other && other.Year == Year && other.MonthValue == MonthValue;

        public override int GetHashCode() => Year * 12 + MonthValue;

        /// <summary>ISO-8601, e.g. 2026-12.</summary>
        public override string ToString() => Year.ToString("D4", CultureInfo.InvariantCulture) + "-" + MonthValue.ToString("D2", CultureInfo.InvariantCulture);
    }
}
